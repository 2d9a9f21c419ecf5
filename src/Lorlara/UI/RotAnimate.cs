/*
 * Every timeBetweenFrameChanges seconds, switches the object between its starting rotation and
 * that rotation turned by rot.
 */
using UnityEngine;

namespace Lorlara.UI
{
	public class RotAnimate : MonoBehaviour
	{
		public Vector3 rot;
		public float timeBetweenFrameChanges = 1f;

		Vector3 originalAngle;
		WaitForSeconds timer;

		void Awake()
		{
			// The interval is read only here, so changing it later has no effect.
			timer = new WaitForSeconds(timeBetweenFrameChanges);
			originalAngle = transform.eulerAngles;
			StartCoroutine(Loop());
		}

		System.Collections.IEnumerator Loop ()
		{
			while (true)
			{
				yield return timer;

				transform.eulerAngles = originalAngle;

				yield return timer;

				transform.Rotate(rot);
			}
		}
	}
}
