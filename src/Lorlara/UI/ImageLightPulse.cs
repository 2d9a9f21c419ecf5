/*
 * While enabled, pulses targetImage's colour from startColour toward endColour and back, pausing
 * between pulses. OnEnable builds the wait objects and starts Init, which waits for the start
 * delay and then launches the Pulse loop. Disabling stops the loop and restores startColour.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Lorlara.UI
{
	public class ImageLightPulse : MonoBehaviour
	{
		public Image targetImage;
		[Range(0, 1)]
		public float brightness = 1f;
		public float pulseTime = 1f;
		public float delayStartTime = 0.1f;
		public float delayPulsetime;
		public Color startColour;
		public Color endColour;

		/// <summary>
		/// Blend factor that Init resets and Pulse advances.
		/// </summary>
		private float curRange = 0f;
		private Coroutine loop;
		WaitForSeconds startDelay;
		WaitForSeconds delayBetweenPulse;

		public IEnumerator Init()
		{
			// reset range
			curRange = 0f;

			// delay the start of light
			yield return startDelay;

			// start effect
			loop = StartCoroutine(Pulse());
		}

		public void StopLight()
		{
			// Only the Pulse coroutine is stored, so this is the only coroutine stopped here.
			if (loop != null)
				StopCoroutine(loop);
			
			if (targetImage != null)
				targetImage.color = startColour;
		}

		void OnEnable()
		{
			if (targetImage != null)
			{
				startDelay = new WaitForSeconds(delayStartTime);
				delayBetweenPulse = new WaitForSeconds(delayPulsetime);
				StartCoroutine(Init());
			}
		}

		void OnDisable()
		{
			StopLight();
		}

		IEnumerator Pulse()
		{
			while(true)
			{
				// The rise stops at brightness rather than 1, so a brightness of 0.5 only reaches
				// halfway to endColour.
				while (curRange < brightness)
				{
					targetImage.color = Vector4.Lerp(startColour, endColour, curRange);
					// Each half of the pulse takes pulseTime/2 to cover a range of 1; with
					// pulseTime 1, going from 0 to 1 takes 0.5 s.
					curRange += Time.deltaTime / (pulseTime * 0.5f);
					yield return null;
				}

				while (0f < curRange)
				{
					targetImage.color = Vector4.Lerp(startColour, endColour, curRange);
					curRange -= Time.deltaTime / (pulseTime * 0.5f);
					yield return null;
				}

				yield return delayBetweenPulse;
			}
		}
	}
}
