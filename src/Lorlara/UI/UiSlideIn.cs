/*
 * On enable, slides the object along a curve from its current local position to the parent's
 * origin. On disable, puts it back at that start so the next enable slides again.
 */
using System.Collections;

using UnityEngine;

namespace Lorlara.UI
{
	public class UiSlideIn : MonoBehaviour
	{
		public AnimationCurve slideOverTime;

		public float slideTime = 1f;

		Vector3 startPos;

		void OnEnable()
		{
			startPos = transform.localPosition;

			SlideToPos(Vector3.zero, slideTime);
		}

		void OnDisable()
		{
			transform.localPosition = startPos;
		}

		public void SlideToPos(Vector3 targetPos, float slideTime)
		{
			StartCoroutine(Slide(transform.localPosition, targetPos, slideTime));
		}

		IEnumerator Slide(Vector3 from, Vector3 to, float time)
		{
			float range = 0;

			while (range < 1)
			{
				// range is advanced before the curve is evaluated, so movement begins on the first
				// frame and the last step evaluates at 1 or beyond.
				range += Time.deltaTime / time;

				transform.localPosition = Vector3.Lerp(from, to, slideOverTime.Evaluate(range));

				yield return null;
			}
		}
	}
}
