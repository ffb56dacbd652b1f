/*
 * Copies the ship's stats into text fields every frame: cargo value, threat and mass are summed
 * over the ship's parts.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class ShipWindow : MonoBehaviour {

	public Ship ship;
	public Text nebulousText;
	public Text sizeText;
	public Text creditsText;
	public Text haulText;
	public Text threatText;
	public Text massText;
	public Text thrustText;
	public Text speedText;
	public Text daysText;

	void Start () {
	}

	void Update () {
		nebulousText.text = ship.nebulous.ToString();
		sizeText.text = ship.blobBlocks.Count.ToString();
		creditsText.text = "$ " + ship.credits.ToString();
		// Haul is the summed worth of cargo parts only.
		haulText.text = "$ " + ship.shipComps.Where(x => x.isCargo).Sum(x => x.worth).ToString();
		threatText.text = ship.shipComps.Sum(x => x.threat).ToString();
		massText.text = ship.shipComps.Sum(x => x.body.mass).ToString();
		thrustText.text = ship.thrust.ToString();
		speedText.text = ship.speed.ToString("F1");
		// A negative day count is shown as 0.
		daysText.text = ((ship.days > 0) ? ship.days : 0).ToString("F1");
	}
}
