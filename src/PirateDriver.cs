using UnityEngine;
using System.Linq;
/// <summary>
/// AI driver for pirates, follow the player/target.
/// </summary>
public class PirateDriver : MonoBehaviour
{
	public TargetJoint2D driveJoint;
	public RelativeJoint2D grabJoint;
	public ShipComp targetComp;
	public ShipComp myShip;

	public Vector3 escapePosition = Vector3.zero;
	public float drivePower = 30f;

	public void Start()
	{
		// drivePower is read only here, so it must be set before Start. Phase sets it right after
		// Instantiate.
		this.myShip = this.GetComponentInParent<ShipComp>();
		// Pirate hulls never snap to blob blocks.
		this.myShip.noBlobConnect = true;
		this.driveJoint = this.myShip.gameObject.AddComponent<TargetJoint2D>();
		this.driveJoint.frequency = 2f;
		this.driveJoint.maxForce = this.drivePower;
		this.driveJoint.dampingRatio = 0.8f;
		this.driveJoint.anchor = this.transform.localPosition * 2;
		this.PickTarget();
	}

	/// <summary>
	/// Randomize what ship component in the player that one is
	/// interested in next.
	/// </summary>
	public void PickTarget()
	{
		// Parts the player is dragging are not targets. If none are left, the target is unchanged
		// and Update retries while it is null.
		var components = Ship.inst.shipComps.Where(x => !x.dragJoint.enabled);

		if (components.Count() > 0)
		{
			this.targetComp = components.ToList()[Random.Range(0, components.Count())];
		}
	}

	/// <summary>
	/// Randomizes the escape position, which is determined by the side which
	/// the pirate has spawned.
	/// </summary>
	/// <returns>The escape position.</returns>
	public Vector3 GetEscapePosition()
	{
		// Zero means unset. The cached point is kept for the whole carry and cleared whenever no
		// grab is held.
		if (this.escapePosition != Vector3.zero)
		{
			return this.escapePosition;
		}

		Vector3 pos = this.transform.position;
		// Escape is vertical away from y = 0 and sideways away from the player. A pirate below and
		// left of the player gets (-0..-799, -500).
		int upDown = pos.y > 0 ? 1 : -1;
		int leftRight = (this.transform.position - Ship.inst.transform.position).x > 0 ? 1 : -1;

		// This is an offset from the player's ship.
		this.escapePosition = new Vector3(Random.Range(0, 800) * leftRight, 500 * upDown, 0);
		return this.escapePosition;
	}

	/// <summary>
	/// Creates the grab. Uses the Unity physics joints.
	/// </summary>
	/// <returns>The grab joint.</returns>
	public RelativeJoint2D CreateGrab()
	{
		// The joint starts disabled. Callers set connectedBody and a 300 break force before
		// enabling it.
		this.grabJoint = this.myShip.gameObject.AddComponent<RelativeJoint2D>();
		this.grabJoint.linearOffset = this.transform.localPosition;
		this.grabJoint.maxForce = 100f;
		this.grabJoint.maxTorque = 10;
		this.grabJoint.breakForce = 10000f;
		this.grabJoint.enabled = false;
		this.grabJoint.enableCollision = true;

		return this.grabJoint;
	}

	/// <summary>
	/// Determines behavior while driving. Also determines what state when not holding a ship component
	/// is in.
	/// </summary>
	void Update()
	{
		if (this.targetComp == null)
		{
			this.PickTarget();
		}
		this.myShip.noBlobConnect = true;

		if (this.grabJoint == null && this.targetComp != null)
		{
			this.driveJoint.target = this.targetComp.transform.position;
			// While chasing, resets the target to connectable on the Default layer. This undoes
			// the flags set by a grab.
			this.targetComp.noBlobConnect = false; // targetable!
			this.targetComp.gameObject.layer = LayerMask.NameToLayer("Default");// disable grab layer
			this.escapePosition = Vector3.zero;
		}
		else
		{
			// While holding, if the target is gone or more than 10 units away, the grab is dropped
			// and the chase resumes.
			if (this.targetComp == null || (this.targetComp.transform.position - this.transform.position).magnitude > 10f)
			{
				this.escapePosition = Vector3.zero;
				Destroy(this.grabJoint);
			}
			else
			{
				this.driveJoint.target = Ship.inst.transform.position + GetEscapePosition();
			}
		}

		var pos = myShip.transform.localPosition;
		// Local position within the phase. A pirate that is holding and past 310, or any pirate
		// past 500, is removed along with its stolen part.
		if ((pos.magnitude > 310 && this.grabJoint != null) || pos.magnitude > 500)
		{
			if (this.grabJoint != null && this.targetComp != null)
			{
				this.targetComp.DestroyQuietly();
			}
			this.myShip.DestroyQuietly();

		}
	}

	/// <summary>
	/// If the pirate has captured its target, enable it do be dragged and destroyed.
	/// </summary>
	/// <param name="c">C.</param>
	public void OnTriggerStay2D(Collider2D c)
	{
		ShipComp otherShipComp = c.gameObject.GetComponent<ShipComp>();
		if (otherShipComp != null)
		{
			// The ship's last gas part is never grabbed.
			if (otherShipComp == this.targetComp && !otherShipComp.noBlobConnect && !this.IsLastEye(otherShipComp))
			{
				if (otherShipComp.ship)
				{
					otherShipComp.ship.RemoveComp(otherShipComp);
				}
				otherShipComp.noBlobConnect = true;
				otherShipComp.gameObject.layer = LayerMask.NameToLayer("Bullets");
				if (this.grabJoint == null)
				{
					this.grabJoint = this.CreateGrab();
					this.grabJoint.autoConfigureOffset = false;
					this.grabJoint.connectedBody = otherShipComp.body;
					this.grabJoint.enabled = true;
					this.grabJoint.breakForce = 300f;
					otherShipComp.gameObject.layer = LayerMask.NameToLayer("Bullets");
				}
			}
		}
	}

	/// <summary>
	/// Check if comp is near, and if so, grab it.
	/// </summary>
	/// <param name="c">C.</param>
	public void OnTriggerEnter2D(Collider2D c)
	{
		ShipComp otherShipComp = c.gameObject.GetComponent<ShipComp>();
		if (otherShipComp != null)
		{
			// A pirate holds only one part at a time.
			if (this.grabJoint == null)
			{
				if (otherShipComp.noBlobConnect == false)
				{
					// Parts the player is dragging cannot be grabbed.
					if (!otherShipComp.dragJoint.enabled)
					{
						if (!this.IsLastEye(otherShipComp))
						{
							// Any connectable part touched becomes the target, not only the one
							// picked.
							this.targetComp = otherShipComp;
							// disconnect
							if (otherShipComp.ship)
							{
								otherShipComp.ship.RemoveComp(otherShipComp);
							}

							this.grabJoint = this.CreateGrab();

							this.grabJoint.autoConfigureOffset = false;
							this.grabJoint.connectedBody = otherShipComp.body;
							otherShipComp.gameObject.layer = LayerMask.NameToLayer("Bullets");
							this.grabJoint.enabled = true;
							this.grabJoint.breakForce = 300f;

							otherShipComp.noBlobConnect = true;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// A stop-gap / quick hack for preventing player from entire disintegration
	/// before he jumps.
	/// </summary>
	/// <returns><c>true</c>, if last eye was ised, <c>false</c> otherwise.</returns>
	/// <param name="comp">Comp.</param>
	public bool IsLastEye(ShipComp comp)
	{
		// True only for an attached part with gas that is the ship's sole gas part. Loose parts
		// never count.
		return comp.ship != null && comp.gas > 0 && comp.ship.shipComps.Count(x => x.gas > 0) == 1;
	}

	/// <summary>
	/// When desroyed, release target.
	/// </summary>
	public void OnDestroy()
	{
		if (this.targetComp != null)
		{
			// Lets the released target snap to blocks again. Its layer is not reset here.
			this.targetComp.noBlobConnect = false;
		}
	}
}
