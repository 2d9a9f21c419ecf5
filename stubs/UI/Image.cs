// Stand-in for UnityEngine.UI's Image: keeps its sprite and how much of it is filled.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        public Sprite sprite;
        [SerializeField] private float fill = 1f;

        /// Clamped to 0..1.
        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }
    }
}
