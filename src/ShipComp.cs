/*
 * Runs a ship part that can be bought with a click, dragged by the pointer and damaged in
 * collisions. Awake sets up the part's physics and indexes its solid colliders by grid offset. A
 * left drag pulls the part through a TargetJoint2D, whose target LateUpdate moves to the pointer,
 * and first detaches the part from its ship. A right drag turns the part to face away from the
 * pointer and, when gas is above zero, adds ship blocks at grid points near the pointer. Hits from
 * other parts add damage until the part explodes, and parts with a lifeTime are destroyed quietly
 * once it runs out.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class ShipComp : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler {

	public Ship ship;
	public float dragForce = 2000;
	public Vector2 blockPos;
	public TargetJoint2D dragJoint;
	public FixedJoint2D connectJoint;
	public TargetJoint2D driveJoint;
	public Rigidbody2D body;
	public BlobBlock dragFrom;
	public Dictionary<Vector2, Collider2D> colliders = new Dictionary<Vector2, Collider2D>();
	public Dictionary<Vector2, BlobBlock> blobBlocks = new Dictionary<Vector2, BlobBlock>();
	public BlobBlock blobBlock;
	public bool doRotate, rotateLeft, lookAtRotate;

	public bool isDragging;
	public bool isCargo;
	public int worth, threat;
	public int thrust;
	public int gas;
	public bool isBought, isEnemy;
	public Dock originDock;
	public string textName;
	public bool noBlobConnect;
	public float startTime;
	public float lifeTime;
	public float damage, maxDamage;
	public Collision2D lastCollision;
	public float lastCollisionPlayTime;
	public bool doQuietDestroy;

	public void Awake() {
		body = GetComponent<Rigidbody2D>();
		body.drag = 0.5f;

		if (dragJoint == null) {
			dragJoint = GetComponent<TargetJoint2D>();
		}
		// The drag joint stays off until a drag starts, and dragForce caps how hard it can pull
		// the part.
		dragJoint.enabled = false;
		dragJoint.maxForce = dragForce;
		dragJoint.dampingRatio = 1;
		dragJoint.frequency = 1;

		connectJoint = GetComponent<FixedJoint2D>();
		connectJoint.enabled = false;

		// Trigger colliders are skipped, so only solid colliders get an entry in the grid maps.
		foreach(var collider in GetComponentsInChildren<Collider2D>()) {
			if (collider.isTrigger) {
				continue;
			}
			Vector2 offset = collider.transform == transform ? Vector2.zero : (Vector2)(collider.transform.position - transform.position);
			// Logs colliders whose offset is not on the 10-unit grid.
			if ((offset / 10) != new Vector2(Mathf.Round(offset.x / 10), Mathf.Round(offset.y / 10))) {
				Debug.Log("Incorrect collider: ");
				Debug.Log(collider);
			}
			// Keys are world-space offsets taken at Awake; for example, a child 10 units to the
			// right gives (10,0). blobBlocks gets a null entry under each of the same keys.
			colliders[offset] = collider;
			blobBlocks[offset] = null;
		}
	}

	public void Start() {
		startTime = Time.time;
	}

	public void OnPointerEnter(PointerEventData eventData) {
		SelectCircle.inst.SetHover(this);
	}

	public void OnPointerExit(PointerEventData eventData) {
		SelectCircle.inst.SetHover(null);
	}

	public void OnPointerDown(PointerEventData eventData) {
		// Any button toggles focus, so pressing an already focused part clears it.
		if (SelectCircle.inst.focus == this) {
			SelectCircle.inst.SetFocus(null);
		} else {
			SelectCircle.inst.SetFocus(this);
		}
		if (eventData.button == PointerEventData.InputButton.Left) {
			// Only a left press on a part that is unbought, not cargo and connectable tries to buy
			// it.
			if (isBought) {
				return;
			}
			if (isCargo) {
				return;
			}
			if (noBlobConnect) {
				return;
			}
			// For example, with worth 50 and credits 30, the deny sound plays, the price fades in
			// and credits stay at 30.
			if (Ship.inst.credits < worth) {
				CameraControls.inst.soundEffects.PlayOneShot(Ship.inst.denySound);

				Ship.inst.FadeText(transform.position, "$ " + worth, Ship.inst.denyColor, 2);
				return;
			}
			Ship.inst.credits -= worth;
			isBought = true;
			CameraControls.inst.soundEffects.PlayOneShot(Ship.inst.buySound);
			Ship.inst.FadeText(transform.position, "- $ " + worth + " ", Ship.inst.creditColor, 3);


		}
	}

	public void OnPointerUp(PointerEventData eventData) {
	}

	public void Update() {
		if (doRotate) {
			var originalConnects = connectJoint.connectedBody;
			connectJoint.connectedBody = null;
			// Turns 200 degrees per second, counterclockwise when rotateLeft is set, while the
			// joint's connected body is cleared and then put back.
			transform.Rotate(0, 0, (rotateLeft ? 200 : -200) * Time.deltaTime);
			connectJoint.connectedBody = originalConnects;
		}
		// A lifeTime of zero or less means the part never expires.
		if (lifeTime > 0f) {
			if (Time.time - startTime > lifeTime) {
				DestroyQuietly();
			}
		}
	}

	public void LateUpdate() {
		if (isDragging) {
			// Runs after Update each frame so the joint's target tracks the pointer's current
			// world position.
			dragJoint.target = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		}
	}

	public void OnBeginDrag(PointerEventData eventData) {
		if (eventData.button == PointerEventData.InputButton.Left) {
			// Only bought or cargo parts can be dragged; other parts ignore a left drag.
			if (!isBought && !isCargo) {
				return;
			}
			dragJoint.anchor = transform.position - Camera.main.ScreenToWorldPoint(Input.mousePosition);
			dragJoint.enabled = true;
			// A part attached to a ship records its block in dragFrom and is removed from the ship
			// before it moves.
			if (ship) {
				dragFrom = blobBlock;
				ship.RemoveComp(this);
			}
			isDragging = true;
		}
		if (eventData.button == PointerEventData.InputButton.Right) {
			// A right drag only turns on look-at rotation, whatever the buy state.
			lookAtRotate = true;
		}
	}

	public void RotateTowards(Vector2 to) {
		var originalConnects = connectJoint.connectedBody;
		connectJoint.connectedBody = null;
		// Points the part's x axis along the given direction; callers pass a vector away from the
		// pointer or the target.
		transform.right = to;
		connectJoint.connectedBody = originalConnects;
	}

	public void OnDrag(PointerEventData eventData) {
		if (!lookAtRotate) {
			return;
		}

		Vector3 mousePos = Camera.main.ScreenToWorldPoint(eventData.position);
		mousePos.z = transform.position.z;
		RotateTowards(transform.position - mousePos);
		if (gas > 0) {
			// A part that isn't attached to a ship places blocks on the main ship.
			var realship = ship != null ? ship : Ship.inst;
			Vector3 pos = realship.transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
			pos.z = 0;
			Vector3 exactPos = (pos / 10f);
			pos = new Vector2(Mathf.Round(exactPos.x), Mathf.Round(exactPos.y));
			// Grid cells are 10 units wide. For example, local (21,-9) gives exact (2.1,-0.9),
			// which rounds to (2,-1) at a distance of about 0.14, under 0.3, so a block is added
			// at (2,-1).
			if ((pos - exactPos).magnitude < 30f / 100f) {
				realship.AddBlock(pos);
			}
		}
	}

	public void OnEndDrag(PointerEventData eventData) {
		dragFrom = null;
		dragJoint.enabled = false;
		lookAtRotate = false;
		if (isDragging) {
			// noBlobConnect is cleared only after a left drag that actually moved the part.
			noBlobConnect = false;
		}
		isDragging = false;
	}

	public void DoDamage(float amount) {
		// Hits under 3 are dropped, not stored. With maxDamage 20 and damage 18, a hit of 5 gives
		// 23 and destroys the part; a maxDamage of zero or less means the part is never destroyed.
		if (amount < 3) {
			return;
		}
		damage += amount;
		if ((maxDamage > 0) && (damage > maxDamage)) {
			if (ship) {
				ship.RemoveComp(this);
			}
			DestroyExplode();
		}
	}

	public void OnCollisionEnter2D(Collision2D coll) {
		var otherComp = coll.collider.GetComponent<ShipComp>();
		if (otherComp != null) {
			var force = coll.relativeVelocity;
			// Each part's own callback damages it by the relative speed. The sound plays at most
			// once every 0.1 s, and only when one of the two parts is loose.
			if (force.magnitude > 10) {
				if (Time.time - lastCollisionPlayTime > 0.1) {
					if (otherComp.ship == null || ship == null) {
						CameraControls.inst.soundEffects.PlayOneShot(Ship.inst.collisionSound, 0.2f);
						lastCollisionPlayTime = Time.time;
					}
				}
				// Damage equals the relative speed, and only hits above 10 get here.
				DoDamage(coll.relativeVelocity.magnitude);
				lastCollision = coll;
			}
		}
	}

	public void DestroyQuietly() {
		// The flag makes a later DestroyExplode, made before the object is gone, skip the
		// explosion effects.
		doQuietDestroy = true;
		Destroy(gameObject);
	}

	public void DestroyExplode() {
		if (doQuietDestroy) {
			Destroy(gameObject);
			return;
		}
		var obj = Instantiate<GameObject>(Ship.inst.destroyEmitterPrefab);
		DestroyEmitter emitter = obj.GetComponent<DestroyEmitter>();
		emitter.transform.position = transform.position;
		// The emitter is placed under the part's parent, so it outlives the destroyed part.
		emitter.transform.parent = transform.parent;
		// The extra relative velocity is added only when a collision sound played less than a
		// second ago.
		if ((lastCollision != null) && (Time.time - lastCollisionPlayTime < 1)) {
			emitter.GetComponent<Rigidbody2D>().velocity = body.velocity + lastCollision.relativeVelocity;
		} else {
			emitter.GetComponent<Rigidbody2D>().velocity = body.velocity;
		}
		CameraControls.inst.soundEffects.PlayOneShot(Ship.inst.explosionSound);
		Destroy(gameObject);
	}
}
