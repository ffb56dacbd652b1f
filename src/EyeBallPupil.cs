/*
 * Moves the pupil each frame toward the mouse cursor, relative to its parent's centre.
 */
using UnityEngine;
/// <summary>
/// See EyeBallLid. Handles the pupil movement.
/// </summary>
public class EyeBallPupil : MonoBehaviour
{
	public float eyeSize = 20f;

	void Update()
	{
		Vector3 offset = this.transform.parent.transform.position - Camera.main.ScreenToWorldPoint(Input.mousePosition);
		offset.z = 0f;
		// Caps the offset at length 1, so the pupil stays within eyeSize times the parent's x
		// scale.
		if (offset.magnitude > 1f)
		{
			offset = offset.normalized;
		}
		this.transform.position = this.transform.parent.position - offset * eyeSize * this.transform.parent.localScale.x;
	}
}
