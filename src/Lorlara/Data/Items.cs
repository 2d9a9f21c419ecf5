using UnityEngine;

namespace Lorlara
{
    /// <summary>
    /// Design levels; row i holds the sale price bonus percent at design level i.
    /// </summary>
    public class Items : ScriptableObject
    {
        public ItemsData[] dataArray;
    }

    [System.Serializable]
    public class ItemsData
    {
        public float Priceincrease;
    }
}
