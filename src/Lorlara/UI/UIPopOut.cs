/*
 * On each enable, grows the object from zero along a curve to a slightly enlarged size. It then
 * pulses between normal size and that enlarged size, waiting a random time between pulses. The pop
 * and pulse flags switch either stage off.
 */
using System.Collections;

using UnityEngine;

namespace Lorlara.UI
{
	public class UIPopOut : MonoBehaviour
	{
		public float minWaitTime;
		public float maxWaitTime;

		public float popUpTime = 1f;
		public float pulseTime = 1f;
		public float pulseIncrease = 0.2f;
		public bool pop = true;
		public bool pulse = true;

		public AnimationCurve popUpSizeOverTime;
		public AnimationCurve pulseOverTime;

		float popRange;
		float pulseRange;
		Vector3 targetSize;
		WaitForSeconds timer;

		void OnEnable()
		{
			timer = new WaitForSeconds(Random.Range(minWaitTime, maxWaitTime));

			popRange = 0;
			pulseRange = 0;

			// Stops loops left from an earlier enable so that two scale loops never run at once.
			StopAllCoroutines();

			// With pulseIncrease 0.2, the pop ends at scale 1.2, which is also the top of the
			// pulse.
			targetSize = new Vector3(1, 1, 1) * (1 + pulseIncrease);

			if (pop)
				StartCoroutine(PopUp());
			else if (pulse)
				StartCoroutine(Pulse());
		}

		IEnumerator PopUp()
		{
			while (popRange < 1)
			{
				transform.localScale = Vector3.Lerp(Vector3.zero, targetSize, popUpSizeOverTime.Evaluate(popRange));

				popRange += Time.deltaTime / popUpTime;

				yield return null;
			}

			if (pulse)
				StartCoroutine(Pulse());
		}

		IEnumerator Pulse()
		{
			float rangeLastFrame = -1;			

			targetSize = new Vector3(1, 1, 1);

			// The pulse starts at 1, so the curve first runs backwards.
			pulseRange = 1;
			
			while (true)
			{
				transform.localScale = Vector3.Lerp(targetSize, targetSize * (1 + pulseIncrease), pulseOverTime.Evaluate(pulseRange));
				
				// rangeLastFrame records the direction. The range keeps rising while below 1 and
				// turns down at 1, then falls to 0, where the random wait runs before it rises
				// again.
				if((pulseRange < 1 && rangeLastFrame < pulseRange)|| pulseRange <= 0)
				{
					rangeLastFrame = pulseRange;
					pulseRange += Time.deltaTime / pulseTime;
				}

				if((pulseRange > 0 && rangeLastFrame > pulseRange)|| pulseRange >= 1)
				{
					rangeLastFrame = pulseRange;
					pulseRange -= Time.deltaTime / pulseTime;
				}

				if (pulseRange <= 0)
				{
					timer = new WaitForSeconds(Random.Range(minWaitTime, maxWaitTime));
					yield return timer;
				}
				else
				{
					yield return null;
				}
			}
		}
	}
}
