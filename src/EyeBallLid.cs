using UnityEngine;
/// <summary>
/// Handles the staring eye sprite for the eyes on the ship components.
/// Follows the mouse cursor whenever a mouse button is pressed.
/// </summary>
public class EyeBallLid : MonoBehaviour
{
	void Update()
	{
		ShipComp comp = this.GetComponentInParent<ShipComp>();
		// Unbought parts always show the lid.
		if (!comp.isBought)
		{
			this.GetComponent<SpriteRenderer>().enabled = true;
		}
		else
		{
			Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			mousePos.z = this.transform.position.z;

			var diff = this.transform.position - mousePos;
			// Points the local x axis from the cursor toward the eye.
			this.transform.right = diff;
			// The lid shows while a mouse button is held: it is shown on press and hidden on
			// release.
			if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
			{
				this.GetComponent<SpriteRenderer>().enabled = true;
			}
			if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
			{
				this.GetComponent<SpriteRenderer>().enabled = false;
			}
			if (this.GetComponent<SpriteRenderer>().enabled && this.GetComponentInParent<ShipComp>().blobBlock != null)
			{
				// While the lid shows, the attached blob block jitters up to 0.4 units every
				// frame.
				this.GetComponentInParent<ShipComp>().blobBlock.transform.position += (Vector3)(Random.insideUnitCircle * 0.4f);
			}
		}
	}
}
