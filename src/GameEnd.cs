/*
 * Shows the end-of-game score, which is credits on hand plus the summed worth of the ship's
 * non-cargo components. It then picks a closing story and star rating from that total.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Very basic final roll of the game. Gives stars depending
/// on the total credits earned.
/// </summary>
public class GameEnd : MonoBehaviour
{

	public Text creditsText;
	public Text finishText;
	public Text starsText;

	void Start()
	{
		int totalCredits = Ship.inst.shipComps.Where(x => !x.isCargo).Sum(x => x.worth);
		int total = Ship.inst.credits + totalCredits;
		// The line reads as cash plus component worth equals total, e.g. "$ 12 + $ 9 = $ 21",
		// which lands in the three-star band.
		this.creditsText.text = "$ " + Ship.inst.credits + " + $ " + totalCredits + " = $ " +  total;

		// Thresholds are strict, so a total of exactly 50 gets four stars, and any total of 10 or
		// less gets one star.
		if (total > 50)
		{
			this.finishText.text = "He bought new shiney maneuvering thrusters for the entire family. They were much impressed. His father smiled knowingly. -- Awesome! --";
			this.starsText.text = "Success: ★★★★★";
		}
		else if (total > 30)
		{
			this.finishText.text = "His mother was super happy! His father bought him ice-comets as a reward.\nOnly big bro Boid did better. -- Yay! --";
			this.starsText.text = "Success: ★★★★☆";
		}
		else if (total > 20)
		{
			this.finishText.text = "His mother was happy, and told all her friends! Father nodded a lot. Lots of free nebulon-cake! -- Nom! --";
			this.starsText.text = "Success: ★★★☆☆";
		}
		else if (total > 10)
		{
			this.finishText.text = "His mother was all smiles, his father patted him on the nodule. But his brother Bradlow reminded him he got more. -- Pah! -- ";
			this.starsText.text = "Success: ★★☆☆☆";
		}
		else
		{
			this.finishText.text = "His mother was proud, his father gruffy, and his brothers and sisters ridiculed him! -- Meh. --";
			this.starsText.text = "Success: ★☆☆☆☆";
		}
	}
}
