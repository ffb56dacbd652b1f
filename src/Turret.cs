/*
 * Fires at most fireRate shots per second at the nearest enemy part under the current jump point
 * that has a clear line of fire. It spawns a bullet part moving at 180 units per second toward the
 * target.
 */
using UnityEngine;
using System.Linq;


public class Turret : MonoBehaviour {

	public float lastFire;
	public float fireFromDist = 6;
	public float fireRate = 1;
	public GameObject bulletPrefab;
	public ShipComp lastTarget;
	public ShipComp myComp;

	void Start () {
		myComp = GetComponent<ShipComp>();
	}

	void Update () {
		// For example, a fireRate of 2 waits 0.5 seconds between shots.
		if (Time.time - lastFire < 1.0f / fireRate) {
			return;
		}
		var comps = Ship.inst.currentJumpPoint.GetComponentsInChildren<ShipComp>();
		foreach(var comp in comps.Where(x => x.isEnemy).OrderBy(x => (x.transform.position - transform.position).sqrMagnitude)) {
			var dir = (Vector2)(comp.transform.position - transform.position).normalized;
			// The ray starts fireFromDist units out along the aim; when its first hit isn't this
			// enemy, the next nearest enemy is tried.
			var hit = Physics2D.Raycast((Vector2)transform.position + (fireFromDist * dir), dir, 200);
			if ((hit.collider != null) && hit.collider.GetComponent<ShipComp>() == comp) {
				var obj = Instantiate<GameObject>(bulletPrefab);
				var shipComp = obj.GetComponent<ShipComp>();
				shipComp.transform.position = transform.position + (fireFromDist * (Vector3)dir);
				shipComp.transform.right = dir;
				shipComp.body.velocity = dir * 180;
				lastFire = Time.time;
				lastTarget = comp;
				// Turns the turret's x axis away from the target, the same way RotateTowards is
				// used for a dragged part.
				myComp.RotateTowards(-dir);
				return;
			}
		}
	}
}
