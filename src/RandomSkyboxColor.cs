/*
 * Applies a randomly tinted skybox material on start, then spins this object around its Y axis by
 * movementSpeed degrees per second.
 */
using UnityEngine;

public class RandomSkyboxColor : MonoBehaviour {

    public Material mat;
    public float movementSpeed;

    private void Start() {
        mat.color = Random.ColorHSV(0.2f, 0.3f, 0.4f, 0.8f, 0.4f, 0.4f);
        RenderSettings.skybox = mat;
    }

    // Update is called once per frame
    void Update () {
        transform.eulerAngles += new Vector3(0, movementSpeed * Time.deltaTime, 0);
	}
}
