/*
 * Shows a short text that rises on screen from a world position while fading out, then destroys
 * itself. SetText stores the text, colour and timing, then runs Update once so the label is placed
 * before its first frame.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Just used for the +5 credits when selling stuff.
/// </summary>
public class FadeText : MonoBehaviour
{
	public float fadeDistance = 30f;
	public Vector3 worldPos;
	public float startTime;
	public float fadeTime;
	public Text text;
	public Outline outline;
	public Color color;

	public void SetText(Vector3 worldPos, string text, Color color, float fadeTime)
	{
		this.text.text = text;
		this.color = color;
		this.worldPos = worldPos;
		this.fadeTime = fadeTime;
		this.startTime = Time.time;
		this.Update();
	}

	public void Update()
	{
		float lifetime = Time.time - this.startTime;

		this.transform.position = Camera.main.WorldToScreenPoint(this.worldPos) + Vector3.up * (lifetime / this.fadeTime) * this.fadeDistance;
		Color c = this.color;
		c.a = 1 - (lifetime / this.fadeTime);
		this.text.color = c;

		Color outlineC = this.outline.effectColor;
		// Outline alpha starts at 0.5 and falls to 0 in step with the text's alpha.
		outlineC.a = 0.5f - (lifetime / this.fadeTime) * 0.5f;
		this.outline.effectColor = outlineC;

		if (lifetime > this.fadeTime)
		{
			Object.Destroy(this.gameObject);
		}
	}
}
