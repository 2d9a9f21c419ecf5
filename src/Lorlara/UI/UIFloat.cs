/*
 * Bobs a RectTransform up and down in a sine wave around the local position captured in Start.
 */
using UnityEngine;

namespace Lorlara.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class UIFloat : MonoBehaviour
	{
		private RectTransform rect;
		[SerializeField]
		private float amount = 0.3f;
		[SerializeField]
		private float speed = 1f;
		private Vector3 offset;
		private Vector3 position;
		private bool move = true;

		public void Start()
		{
			rect = this.GetComponent<RectTransform>();
			offset = rect.localPosition;
			move = true;
		}

		void Update()
		{
			if (!move)
				return;
			position = offset;
			// sin(πt·speed) completes one cycle every 2/speed seconds, which is 2 s at speed 1,
			// reaching amount above and below the start.
			position.y += Mathf.Sin(Time.time * Mathf.PI * speed) * amount;
			rect.localPosition = position;
		}
	}
}
