/*
 * Squashes and stretches the object around the scale it had at Awake, and puts that scale back
 * when disabled.
 */
using UnityEngine;

namespace Lorlara.Sprites
{
    /// <summary>
    /// While enabled, squashes and stretches the object in a loop; disabling restores its scale.
    /// </summary>
    public class SpriteSquash : MonoBehaviour
    {
        [SerializeField] private float amount = 0.1f;
        [SerializeField] private float speed = 6f;

        private Vector3 baseScale;
        private float time;

        private void Awake()
        {
            baseScale = transform.localScale;
        }

        private void Update()
        {
            time += Time.deltaTime;
            float squash = Mathf.Sin(time * speed) * amount;
            // Width and height move in opposite directions: with amount 0.1 at the sine peak, x
            // grows by 10% and y shrinks by 10%, while z stays the same.
            transform.localScale = new Vector3(baseScale.x * (1 + squash), baseScale.y * (1 - squash), baseScale.z);
        }

        private void OnDisable()
        {
            transform.localScale = baseScale;
            time = 0;
        }
    }
}
