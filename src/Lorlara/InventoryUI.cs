using UnityEngine;
using UnityEngine.UI;

namespace Lorlara
{
    /// <summary>
    /// The texts and lock cover of a purchase button, such as a sheep in the shop.
    /// </summary>
    public class InventoryUI : MonoBehaviour
    {
        [SerializeField] private Text title;
        [SerializeField] private Text action;
        [SerializeField] private Text description;
        [SerializeField] private Text cost;
        [SerializeField] private GameObject currencyIcon;
        [SerializeField] private GameObject lockCover;

        public void SetTitle(string text)
        {
            title.text = text;
        }

        public void SetAction(string text)
        {
            action.text = text;
        }

        public void SetDescription(string text)
        {
            description.text = text;
        }

        public void SetCost(string text)
        {
            cost.text = text;
        }

        public void SetCurrencyIconState(bool show)
        {
            currencyIcon.SetActive(show);
        }

        /// <summary>
        /// The cover takes the clicks while locked, so the button can't be used under it.
        /// </summary>
        public void ChangLockState(bool unlocked)
        {
            lockCover.SetActive(!unlocked);
            if (!unlocked)
            {
                GetComponent<Button>().interactable = false;
            }
        }
    }
}
