/*
 * Create makes a new object with a SpriteRenderer at the start point, runs Fly on this spawner and
 * returns the object at once; Fly moves it each frame along the straight line plus a rising and
 * falling lift, then destroys it when the duration is up, so with a duration of 0 or less it is
 * destroyed without moving.
 */
using System.Collections;
using UnityEngine;

namespace Lorlara
{
    /// <summary>
    /// Throws a sprite from one point to another: it flies in an arc over the given time and is
    /// then gone.
    /// </summary>
    public class FromToSpawner : MonoBehaviour
    {
        public static FromToSpawner instance;

        [SerializeField] private float arcHeight = 1f;

        private void Awake()
        {
            instance = this;
        }

        public GameObject Create(Sprite sprite, Vector2 from, Vector3 to, float duration)
        {
            GameObject item = new GameObject("Thrown item");
            item.AddComponent<SpriteRenderer>().sprite = sprite;
            item.transform.position = from;
            StartCoroutine(Fly(item, from, to, duration));
            return item;
        }

        private IEnumerator Fly(GameObject item, Vector3 from, Vector3 to, float duration)
        {
            float elapsed = 0;
            while (elapsed < duration)
            {
                float t = elapsed / duration;
                // Sin(t·π) is 0 at both ends and 1 at t = 0.5, so with arcHeight 1 the item passes
                // one unit above the midpoint.
                item.transform.position = Vector3.Lerp(from, to, t) + Vector3.up * (Mathf.Sin(t * Mathf.PI) * arcHeight);
                yield return null;
                elapsed += Time.deltaTime;
            }

            Destroy(item);
        }
    }
}
