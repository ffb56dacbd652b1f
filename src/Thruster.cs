/*
 * Re-applies isOn to the particle emission every frame. While the owning ship jumps, the particles
 * are turned to face backward in local space at emissionSpeed; otherwise simSpace and
 * emissionSpeedBase are restored.
 */
using UnityEngine;

public class Thruster : MonoBehaviour {

	public ParticleSystem system;
	public bool isOn;
	public ParticleSystemSimulationSpace simSpace = ParticleSystemSimulationSpace.World;
	public float emissionSpeed = 20;
	public float emissionSpeedBase;
	public bool alwaysOn;
	public bool orientBackward = true;
	public ShipComp shipComp;

	public void Start() {
		if (isOn) {
			ToggleEngaged(isOn);
		}
		// Update reads the ship through this component, so it is fetched at Start.
		shipComp = GetComponent<ShipComp>();
	}

	public void ToggleEngaged(bool enabled = true) {
		isOn = enabled;
		var emission = system.emission;
		emission.enabled = enabled;
	}

	public void Update() {
		ToggleEngaged(isOn);
		if (orientBackward && (shipComp.ship != null) && (shipComp.ship.isJumping)) {
			// The turn about the y axis is -90 degrees scaled by the ship's jumpDirection.
			system.transform.eulerAngles = new Vector3(0, -90 * shipComp.ship.jumpDirection, 0);
			system.simulationSpace = ParticleSystemSimulationSpace.Local;
			system.startSpeed = emissionSpeed;
		} else {
			system.simulationSpace = simSpace;
			system.startSpeed = emissionSpeedBase;
		}
	}
}
