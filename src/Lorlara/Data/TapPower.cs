using UnityEngine;

namespace Lorlara
{
    /// <summary>
    /// Tap power tiers in buying order; a tier is buyable once its Unlock design is researched.
    /// </summary>
    public class TapPower : ScriptableObject
    {
        public TapPowerData[] dataArray;
    }

    [System.Serializable]
    public class TapPowerData
    {
        public int Cost;
        public int Multipler;
        public string Unlock;
    }
}
