/*
 * Shows a stats panel for one ship component and exposes itself through a static instance. SetComp
 * picks the component and hides the panel when given null. While a component is set, Update copies
 * its stats into the texts each frame, hides the parent object of any stat that is zero or less,
 * and resizes the panel.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small information box associated with the ship
/// components. Not using tooltips because we are lazy.
/// </summary>
public class InfoWindow : MonoBehaviour
{

	public static InfoWindow inst;

	public ShipComp comp;

	public Text worthDescText;
	public Text titleText;
	public Text gasText;
	public Text worthText;
	public Text threatText;
	public Text massText;
	public Text thrustText;

	public GameObject statBlock;

	public void Awake()
	{
		InfoWindow.inst = this;

		// The panel starts hidden until a component is set.
		SetComp(null);
	}

	public void SetComp(ShipComp c)
	{
		this.gameObject.SetActive(c != null);
		this.comp = c;
	}

	// all UI! yay! :D
	private void Update()
	{
		if (this.comp != null)
		{
			this.titleText.text = comp.textName;
			this.gasText.text = "+" + comp.gas;
			this.worthText.text = "$ " + comp.worth;
			this.threatText.text = comp.threat.ToString();
			this.massText.text = comp.body.mass.ToString();
			this.thrustText.text = comp.thrust.ToString();

			if (!this.comp.isCargo)
			{
				this.worthDescText.text = "Cost";
			}
			else
			{
				this.worthDescText.text = "Worth";
			}

			// update ui focus elements
			this.gasText.transform.parent.gameObject.SetActive(comp.gas > 0);
			this.threatText.transform.parent.gameObject.SetActive(comp.threat > 0);
			this.worthText.transform.parent.gameObject.SetActive(comp.worth > 0);
			this.massText.transform.parent.gameObject.SetActive(comp.body.mass > 0);
			this.thrustText.transform.parent.gameObject.SetActive(comp.thrust > 0);

			// The text count is integer-divided by 2 before scaling, e.g. 6 active texts give 6 /
			// 2 * 20 + 35 = 95. GetComponentsInChildren skips texts under inactive parents by
			// default.
			float sizeY = statBlock.GetComponentsInChildren<Text>().Count() / 2 * 20 + 35;
			GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, sizeY);
		}
	}
}
