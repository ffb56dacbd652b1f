using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Handles the underlying physics body and
/// support for the placement of "shield wall
/// blocks". Also handles user input.
/// </summary>
public class BlobBlock : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
	public Ship ship;
	/// <summary>
	/// Grid cell of this block. Local position is blockPos * 10, so each cell is 10 world units
	/// wide.
	/// </summary>
	public Vector2 blockPos;
	public ShipComp connectedShipComp;
	public Vector2 shipCompOffset;
	public Rigidbody2D body;
	public List<BlobBlock> addedBlocks = new List<BlobBlock>();

	public void Awake()
	{
		this.body = this.GetComponent<Rigidbody2D>();
	}

	/// <summary>
	/// Determines if a ship component is too far away from its 
	/// origin, and thus should be ejected back in to the void.
	/// </summary>
	public void Update()
	{
		if (this.connectedShipComp != null)
		{
			// Compares only distances from the ship's centre, not direction. For blockPos (1,1)
			// the expected distance is about 14.1, so the part is dropped once it is nearer than
			// about 0 or farther than about 29.1.
			if (Mathf.Abs((this.connectedShipComp.transform.position - this.ship.transform.position).magnitude - (this.blockPos.magnitude * 10f)) > 15f)
			{
				// remove ship comp
				this.ship.RemoveComp(this.connectedShipComp);
			}
		}
	}

	/// <summary>
	/// Physics callback. Tries to attach a free standing ship
	/// component that is close enough to this block.
	/// </summary>
	/// <param name="other">Other.</param>
	public void OnTriggerStay2D(Collider2D other)
	{
		ShipComp otherShipComp = other.GetComponentInParent<ShipComp>();
		if (otherShipComp != null)
		{
			if (otherShipComp.noBlobConnect == false)
			{
				if (this.connectedShipComp == null)
				{
					// Skips the part being dragged off this block, so it does not snap straight
					// back.
					if (otherShipComp.dragFrom != this)
					{
						// found component not assigned
						if (otherShipComp.ship == null)
						{
							// snap to component!

							// check if close enough. 
							if ((otherShipComp.transform.position - this.transform.position).magnitude < 5f)
							{
								// Parts that are neither bought nor cargo never attach.
								if (!otherShipComp.isBought && !otherShipComp.isCargo)
								{
									// can not eject raw materials!
									return;
								}
								this.ship.AddComp(this.blockPos, otherShipComp);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Visual signal used for ship component placement.
	/// </summary>
	public void SetShake(float strength)
	{
		Vector2 random = new Vector2(Random.Range(-strength, strength), Random.Range(-strength, strength));

		// Shake is added on top of the grid position; z stays at 2.
		this.transform.localPosition = (Vector3)(this.blockPos * 10f + random) + Vector3.forward * 2;
	}

	/// <summary>
	/// Build mode. Add / remove shield wall parts
	/// </summary>
	/// <param name="eventData">Event data.</param>
	public void OnDrag(PointerEventData eventData)
	{
		if (eventData.button == PointerEventData.InputButton.Right)
		{
			this.ship.RemoveBlock(this, Vector2.zero);
			foreach (var hoveredObject in eventData.hovered)
			{
				BlobBlock b = hoveredObject != null ? hoveredObject.GetComponentInParent<BlobBlock>() : null;
				if (b != null)
				{
					this.ship.RemoveBlock(this, b.blockPos);
				}
			}
		}
		if (eventData.button == PointerEventData.InputButton.Left)
		{
			foreach (var hoveredObject in eventData.hovered)
			{
				BlobBlock b = hoveredObject.GetComponentInParent<BlobBlock>();
				// The first hovered block that was not placed in this stroke is removed and
				// painting stops. That way one stroke does not erase its own new blocks.
				if (b != null && b != this)
				{
					if (!this.addedBlocks.Contains(b))
					{
						this.ship.RemoveBlock(this, b.blockPos);
						return;
					}
				}
			}
			Vector3 mousePos = Camera.main.ScreenToWorldPoint(eventData.position) - this.ship.transform.position;
			// Places a block only when the cursor is within 0.3 cells of a grid point. Cursor at
			// (11,1) gives (1.1,0.1), about 0.14 away, so it is placed. Cursor at (14,3) gives
			// (1.4,0.3), 0.5 away from (1,0), so it is not.
			Vector2 goalPosExact = mousePos / 10f;
			Vector2 goalPos = new Vector2(Mathf.Round(mousePos.x / 10f), Mathf.Round(mousePos.y / 10f));

			if ((goalPosExact - goalPos).magnitude < 0.3f)
			{
				BlobBlock block = this.ship.AddBlock(goalPos, false);
				if (block != null)
				{
					this.addedBlocks.Add(block);
				}
			}
		}
	}

	/// <summary>
	/// Building system, reset build region when you start dragging.
	/// </summary>
	/// <param name="eventData">Event data.</param>
	public void OnBeginDrag(PointerEventData eventData)
	{
		// addedBlocks tracks the current stroke only.
		this.addedBlocks.Clear();
	}

	/// <summary>
	/// Building system, reset build region when you let go.
	/// </summary>
	/// <param name="eventData">Event data.</param>
	public void OnEndDrag(PointerEventData eventData)
	{
		this.addedBlocks.Clear();
	}
}
