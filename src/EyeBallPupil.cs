using UnityEngine;
/// <summary>
/// See EyeBallLid. Handles the pupil movement.
/// </summary>
public class EyeBallPupil : MonoBehaviour
{
	public float eyeSize = 20f;

	void Update()
	{
		Vector3 a = this.transform.parent.transform.position - Camera.main.ScreenToWorldPoint(Input.mousePosition);
		a.z = 0f;
		// Caps the offset at unit length, so the pupil sits at most eyeSize × parent scale from
		// the centre, on the cursor's side.
		if (a.magnitude > 1f)
		{
			a = a.normalized;
		}
		this.transform.position = this.transform.parent.position - a * eyeSize * this.transform.parent.localScale.x;
	}
}
