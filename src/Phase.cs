using System.Linq;
using UnityEngine;
/// <summary>
/// The script that takes care of the jump points. Spawns enemies.
/// </summary>
public class Phase : MonoBehaviour
{
	public GameObject piratePrefab;

	public bool fromTheLeft;
	public bool fromTheRight;
	public bool fromTheTop;
	public bool fromTheBottom;

	public string titleText;
	[TextArea(10, 60)]
	public string introText;

	public bool isPirates = true;
	public int pirateAmount = 2;

	/// <summary>
	/// Nothing happens here. Eventual cleanups go here.
	/// </summary>
	public void Prepare()
	{

	}

	/// <summary>
	/// Pirates, or other enemies, go here since they are
	/// randomized in respect to the "power level".
	/// </summary>
	public void Trigger()
	{
		if (this.isPirates)
		{
			// A richer, less armed ship draws more pirates.
			int threat = Ship.inst.shipComps.Sum(x => x.worth) - Ship.inst.shipComps.Sum(x => x.threat);
			// Integer division by 5. Worth 23 and threat 8 give 3 plus Range(1, old count), whose
			// max is exclusive. The old count is overwritten here, so it limits the next trigger.
			// A negative threat can bring the count to zero or below, and then no pirates spawn.
			this.pirateAmount = Mathf.FloorToInt(threat / 5) + Random.Range(1, this.pirateAmount);

			// The first two jumps use fixed counts.
			if (Ship.inst.numberJumps == 1)
			{
				this.pirateAmount = 1;
			}
			if (Ship.inst.numberJumps == 2)
			{
				this.pirateAmount = 2;
			}
			for (int i = 0; i < this.pirateAmount; i++)
			{

				ShipComp shipComp = Instantiate(this.piratePrefab).GetComponent<ShipComp>();
				shipComp.transform.parent = this.transform;

				var driver = shipComp.GetComponentInChildren<PirateDriver>();
				// Averaging three draws bunches drive power near 27.5, within 20..35.
				driver.drivePower = (Random.Range(20f, 35f) + Random.Range(20f, 35f) + Random.Range(20f, 35f)) / 3f;

				float draw = Random.value;
				// A strong variant needs a 10% draw, more than three pirates and more than four
				// jumps. It has triple damage, a tint and drive power 30..40.
				if (draw > 0.9f && this.pirateAmount > 3 && Ship.inst.numberJumps > 4)
				{
					shipComp.maxDamage *= 3;
					shipComp.GetComponentInChildren<SpriteRenderer>().color = new Color32(255, 190, 160, 255);
					driver.drivePower = (Random.Range(30f, 40f) + Random.Range(30f, 40f) + Random.Range(30f, 40f)) / 3f;

				}

				// The same draw picks the side in quarters. Strong pirates (draw > 0.9) therefore
				// always spawn on the right.
				if (draw < 0.25f)
				{
					shipComp.transform.localPosition = new Vector3(Random.Range(-250, 250), -140, 0);
				}
				else if (draw < 0.5f)
				{
					shipComp.transform.localPosition = new Vector3(Random.Range(-250, 250), 140, 0);
				}
				else if (draw < 0.75f)
				{
					shipComp.transform.localPosition = new Vector3(-350, Random.Range(-140, 140), 0);
				}
				else
				{
					shipComp.transform.localPosition = new Vector3(350, Random.Range(-140, 140), 0);
				}

			}
		}
	}

	/// <summary>
	/// Do not allow to jump as long as there are pirates where the trigger is.
	/// </summary>
	/// <returns><c>true</c>, if jump was allowed, <c>false</c> otherwise.</returns>
	public bool AllowJump()
	{
		// A pirate phase allows the jump only once no PirateDriver remains under it.
		return !this.isPirates || this.GetComponentsInChildren<PirateDriver>().Count() == 0;
	}

	/// <summary>
	/// Gets the title of the phase
	/// </summary>
	/// <returns>The title.</returns>
	public string GetTitle()
	{
		return this.titleText;
	}

	/// <summary>
	/// Gets the intro to a phase.
	/// </summary>
	/// <returns>The intro.</returns>
	public string GetIntro()
	{
		return this.introText;
	}

	// Update is called once per frame
	void Update()
	{

	}
}
