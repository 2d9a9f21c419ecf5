using UnityEngine;

namespace Lorlara.Sprites
{
    /// <summary>
    /// A sprite with a picture per state (a station at rest or in use, and so on).
    /// </summary>
    public class AdvancedSprite : MonoBehaviour
    {
        /// <summary>
        /// Indexed by (int)SpriteState; states past its end keep the current picture.
        /// </summary>
        [SerializeField] private Sprite[] stateSprites;

        private SpriteRenderer spriteRenderer;

        private void Awake()
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }

        public void ChangeState(SpriteState state)
        {
            if ((int)state < stateSprites.Length)
            {
                spriteRenderer.sprite = stateSprites[(int)state];
            }
        }
    }
}
