using UnityEngine;

namespace Lorlara.Characters
{
    /// <summary>
    /// Opens and closes a panel, such as a progress bar's skip panel; it shadows UnityEngine.UI's
    /// Toggle for the scripts in Lorlara.Characters.
    /// </summary>
    public class Toggle : MonoBehaviour
    {
        [SerializeField] private GameObject panel;

        public void ToggleState()
        {
            panel.SetActive(!panel.activeSelf);
        }
    }
}
