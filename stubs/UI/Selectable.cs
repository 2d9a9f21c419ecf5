// Stand-in for UnityEngine.UI's Selectable: the base of UI controls; keeps whether it takes input
// and the Image it tints.
namespace UnityEngine.UI
{
    public class Selectable : Behaviour
    {
        public bool interactable = true;
        [SerializeField] private Image targetImage;

        /// The Image set on it, else the one on the same object (as the editor wires it).
        public Image image
        {
            get
            {
                if (targetImage == null)
                {
                    targetImage = GetComponent<Image>();
                }
                return targetImage;
            }
            set { targetImage = value; }
        }
    }
}
