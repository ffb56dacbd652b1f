using System.Linq;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// The big button in the lower up corner. Shows status text
/// and enable/disable jump button.
/// </summary>
public class JumpWindow : MonoBehaviour
{
	public Text statusText;
	public Button jumpButton;
	public Button forwardButton;

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		// The current jump point is either a Phase or a Dock, so one of these is null.
		Phase phase = Ship.inst.currentJumpPoint != null ? Ship.inst.currentJumpPoint.GetComponent<Phase>() : null;
		Dock dock = Ship.inst.currentJumpPoint != null ? Ship.inst.currentJumpPoint.GetComponent<Dock>() : null;

		// A set nextJumpPoint means a jump is under way, so only Forward is offered.
		if (Ship.inst.nextJumpPoint == null)
		{
			this.forwardButton.interactable = false;

			if (Ship.inst.speed == 0)
			{
				this.jumpButton.interactable = false;
				this.statusText.text = "No thrust!";
			}
			else
			{
				if (phase != null && !phase.AllowJump())
				{
					this.jumpButton.interactable = false;
					this.statusText.text = "Jump blocked!";
				}
				else
				{
					// Only a warning: the jump stays enabled with no cargo.
					if (dock != null && Ship.inst.shipComps.Where(x => x.isCargo).Count() == 0)
					{
						this.statusText.text = "No cargo loaded?";
					}
					else
					{
						this.statusText.text = "Ready to jump";
					}

					this.jumpButton.interactable = true;
				}
			}
		}
		else
		{
			this.statusText.text = "Forrwarrrd~";
			this.forwardButton.interactable = true;
			this.jumpButton.interactable = false;
		}

	}
}
