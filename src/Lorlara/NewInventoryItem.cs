using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Lorlara
{
    /// <summary>
    /// One boost entry in the shop or the inventory; it sits on the entry's Button.
    /// </summary>
    public class NewInventoryItem : MonoBehaviour
    {
        [SerializeField] private Text title;
        [SerializeField] private Text time;
        [SerializeField] private Text speed;
        [SerializeField] private Text quality;
        [SerializeField] private Text price;
        [SerializeField] private Text owned;
        [SerializeField] private Image icon;

        /// <summary>
        /// speed and quality are percent bonuses, time is seconds of effect and price is buttons.
        /// </summary>
        public void Setup(string title, float time, float speed, float quality, int price, Sprite sprite, UnityAction onClick)
        {
            this.title.text = title;
            this.time.text = NumberDisplay.GetTimeFormat(time, true);
            this.speed.text = "+" + speed + "%";
            this.quality.text = "+" + quality + "%";
            this.price.text = price.ToString();
            icon.sprite = sprite;
            GetComponent<Button>().onClick.AddListener(onClick);
        }

        public void UpdateOwnedAmount(int amount)
        {
            owned.text = "x" + amount;
        }
    }
}
