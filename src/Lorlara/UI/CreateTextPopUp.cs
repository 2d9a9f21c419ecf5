using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Lorlara.UI
{
    /// <summary>
    /// Floating texts: each rises in its direction and fades out over its time, then is gone.
    /// </summary>
    public class CreateTextPopUp : MonoBehaviour
    {
        public static CreateTextPopUp instance;

        /// <summary>
        /// A prefab holding a Text; copies are made under this object.
        /// </summary>
        [SerializeField] private GameObject popUpPrefab;
        [SerializeField] private float scalePerSize = 0.3f;

        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// time: seconds on screen; speed: units per second along direction; size: text scale. The
        /// outline is drawn as a copy of the text in outlineColor, offset by outlineWidth, behind
        /// it.
        /// </summary>
        public void CreateInstance(Vector3 position, float time, string text, Vector3 direction, float speed, Color color, float size = 3f, bool outline = false, Color outlineColor = default(Color), float outlineWidth = 0.1f)
        {
            if (outline)
            {
                Spawn(position + new Vector3(outlineWidth, -outlineWidth, 0), time, text, direction * speed, outlineColor, size);
            }

            Spawn(position, time, text, direction * speed, color, size);
        }

        private void Spawn(Vector3 position, float time, string text, Vector3 velocity, Color color, float size)
        {
            Text popUp = Instantiate(popUpPrefab, transform).GetComponent<Text>();
            popUp.text = text;
            popUp.color = color;
            popUp.transform.position = position;
            popUp.transform.localScale = new Vector3(size, size, size) * scalePerSize;
            StartCoroutine(Float(popUp, time, velocity, color));
        }

        private IEnumerator Float(Text popUp, float time, Vector3 velocity, Color color)
        {
            float elapsed = 0;
            while (elapsed < time)
            {
                popUp.transform.position += velocity * Time.deltaTime;
                popUp.color = new Color(color.r, color.g, color.b, color.a * (1 - elapsed / time));
                yield return null;
                elapsed += Time.deltaTime;
            }

            Destroy(popUp.gameObject);
        }
    }
}
