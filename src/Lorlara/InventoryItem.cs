using UnityEngine;

namespace Lorlara
{
    /// <summary>
    /// A boost as sold in the shop and held in the inventory; its icon is the sprite named by its
    /// id.
    /// </summary>
    [System.Serializable]
    public class InventoryItem
    {
        public string title;
        public string id;
        public float speed;
        public float quality;
        public float time;
        public int price;
        public Sprite sprite;

        public InventoryItem(string title, string id, float speed, float quality, float time, int price)
        {
            this.title = title;
            this.id = id;
            this.speed = speed;
            this.quality = quality;
            this.time = time;
            this.price = price;
            sprite = Resources.Load<Sprite>(id);
        }
    }
}
