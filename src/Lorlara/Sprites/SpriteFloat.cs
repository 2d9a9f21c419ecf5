using UnityEngine;

namespace Lorlara.Sprites
{
    /// <summary>
    /// Bobs the sprite up and down from where it is when StartMove is called (the tap prompt's
    /// hand).
    /// </summary>
    public class SpriteFloat : MonoBehaviour
    {
        [SerializeField] private float height = 0.25f;
        [SerializeField] private float speed = 1f;

        private Vector3 startPosition;
        private bool moving;
        private float time;

        public void StartMove()
        {
            startPosition = transform.localPosition;
            time = 0;
            moving = true;
        }

        private void Update()
        {
            if (!moving)
            {
                return;
            }

            time += Time.deltaTime;
            transform.localPosition = startPosition + new Vector3(0, Mathf.PingPong(time * speed, height), 0);
        }
    }
}
