using UnityEngine;

namespace Lorlara
{
    /// <summary>
    /// Boost items: speed and quality bonus percent, time of effect in seconds, price in buttons.
    /// </summary>
    public class Boosts : ScriptableObject
    {
        public BoostsData[] dataArray;
    }

    [System.Serializable]
    public class BoostsData
    {
        public string Title;
        public string Id;
        public float Speed;
        public float Quality;
        public float Timeofeffect;
        public int Price;
    }
}
