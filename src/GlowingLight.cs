/*
 * Makes a 2D light pulse without end, fading its intensity from 0 to 0.75 over three seconds and
 * back, as long as a light is assigned.
 */
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;

public class GlowingLight : MonoBehaviour
{
	[SerializeField]
	private Light2D glowingLight;

	private void Start()
	{
		if(glowingLight != null)
		{
			StartCoroutine(Glowing());
		}
	}

	private System.Collections.IEnumerator Glowing()
	{
		const float startIntensity = 0f;
		const float endIntensity = 0.75f;
		const float time = 3f;

		while(true)
		{
			float e = 0;
			while(e <= time)
			{
				float intensity = Mathf.Lerp(startIntensity, endIntensity, e / time);
				glowingLight.intensity = intensity;
				yield return null;
				// Time is added after the yield, so each ramp's first frame uses exactly its start
				// intensity.
				e += Time.deltaTime;
			}
			e = 0;
			while(e <= time)
			{
				float intensity = Mathf.Lerp(endIntensity, startIntensity, e / time);
				glowingLight.intensity = intensity;
				yield return null;
				e += Time.deltaTime;
			}
		}
	}
}
