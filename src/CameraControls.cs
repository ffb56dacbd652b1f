using UnityEngine;
/// <summary>
/// Just tracks the main ship all the time. Needs a little work,
/// as the movement could be made smoother and slightly
/// more interesting.
/// </summary>
public class CameraControls : MonoBehaviour
{
	public Transform lookAt;
	public static CameraControls inst;
	public AudioSource soundEffects;

	public void Awake()
	{
		CameraControls.inst = this;
	}

	// Follows the main ship
	void LateUpdate()
	{
		if (lookAt != null)
		{
			// Only x follows the target. y is pinned at 0 and z at -100.
			this.transform.position = new Vector3(lookAt.position.x, 0f, -100);
		}

		if (Input.GetKeyDown(KeyCode.P))
		{
			// P pauses the editor.
			Debug.Break();
		}
	}
}
