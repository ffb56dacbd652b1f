using UnityEngine;
/// <summary>
/// A boom explosion that plays when a ship component is destroyed.
/// </summary>
public class DestroyEmitter : MonoBehaviour
{
	public float start;
	public float lifeTime = 2f;
	public bool off;
	public ParticleSystem smoke;
	public ParticleSystem sparks;
	public ParticleSystem blackSmoke;

	// Use this for initialization
	void Start()
	{
		this.start = Time.time;
	}

	// Update is called once per frame
	void Update()
	{
		// After lifeTime the emitters stop spawning particles. The object stays until 4 × lifeTime
		// (8 s by default) so live particles can finish.
		if (Time.time - this.start > lifeTime)
		{
			this.smoke.Stop();
			this.sparks.Stop();
			this.blackSmoke.Stop();
		}
		if (Time.time - this.start > lifeTime * 4f)
		{
			Object.Destroy(this.gameObject);
		}
	}
}
