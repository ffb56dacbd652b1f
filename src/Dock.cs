using System.Linq;
using UnityEngine;
/// <summary>
/// Basic win condition. When is jump point type, will
/// put new cargo in the boxes to collect.
/// </summary>
public class Dock : MonoBehaviour
{
	public GameObject normalCargoPrefab;
	public GameObject scrapCargoPrefab;
	public GameObject preciousCargoPrefab;

	public void Start()
	{
	}

	/// <summary>
	/// Cleanup from the destination.
	/// </summary>
	public void Prepare()
	{
		// Only cargo children are removed; other children stay.
		foreach (ShipComp comp in this.GetComponentsInChildren<ShipComp>())
		{
			if (comp.isCargo)
			{
				comp.DestroyQuietly();
			}
		}
	}

	/// <summary>
	/// Randomizes the cargo available at the destination
	/// </summary>
	public void Trigger()
	{
		this.FillDocks();
	}

	/// <summary>
	/// Docks never block a jump.
	/// </summary>
	/// <returns><c>true</c>, if jump was allowed, <c>false</c> otherwise.</returns>
	public bool AllowJump()
	{
		return true;
	}

	private void FillDocks()
	{
		for (int i = 0; i < 8; i++)
		{
			// Integer Range excludes the max, so rand is 1..19. 19 gives precious (1 in 19), 1..6
			// gives scrap (6 in 19), and 7..18 gives normal.
			int rand = Random.Range(1, 20);
			GameObject prefab = this.normalCargoPrefab;
			if (rand > 18)
			{
				prefab = this.preciousCargoPrefab;
			}
			if (rand < 7)
			{
				prefab = this.scrapCargoPrefab;
			}
			ShipComp shipComp = Instantiate(prefab).GetComponent<ShipComp>();
			shipComp.transform.parent = this.transform;
			// Eight slots 10 apart, local x from -150 to -80.
			shipComp.transform.localPosition = new Vector3(-150 + i * 10, -50, 0);
			// Each integer Range gives -2..1, so the sum is -6..3 degrees, bunched near the
			// middle.
			shipComp.transform.Rotate(0, 0, Random.Range(-2, 2) + Random.Range(-2, 2) + Random.Range(-2, 2));

			// Cargo that comes back to the dock it came from is refused when touched.
			shipComp.originDock = this;

		}
	}

	/// <summary>
	/// Called when somebody touches the jump point. Destroys
	/// the cargo in order to give out the money.
	/// </summary>
	/// <param name="c">C.</param>
	public void OnTriggerEnter2D(Collider2D c)
	{
		ShipComp sc = c.gameObject.GetComponent<ShipComp>();
		if (sc == null)
		{
			return;
		}
		if (sc.isCargo && sc.originDock != this)
		{
			// Stops the sold part from re-snapping to blocks or being dragged while it goes away.
			sc.noBlobConnect = true;
			sc.dragJoint.enabled = false;
			Ship.inst.credits += sc.worth;
			CameraControls.inst.soundEffects.PlayOneShot(Ship.inst.sellSound);
			Ship.inst.FadeText(sc.transform.position, "+ $ " + sc.worth, Ship.inst.creditColor, 3f);
			sc.worth = 0;
			sc.DestroyQuietly();
		}
		else if (!sc.isCargo && sc.isBought)
		{
			sc.noBlobConnect = true;
			sc.dragJoint.enabled = false;
			// Bought parts sell back for half, rounded up: worth 5 gives 3.
			int sellFor = Mathf.CeilToInt(sc.worth / 2f);
			Ship.inst.credits += sellFor;
			CameraControls.inst.soundEffects.PlayOneShot(Ship.inst.sellSound);
			Ship.inst.FadeText(sc.transform.position, "+ $ " + sellFor, Ship.inst.creditColor, 3f);
			sc.worth = 0;
			sc.DestroyQuietly();
		}
		else
		{
			// Unbought parts, and cargo returned to its own dock, only get the refusal sound.
			CameraControls.inst.soundEffects.PlayOneShot(Ship.inst.noSound);
		}
	}
}
