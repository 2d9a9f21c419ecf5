using UnityEngine;

namespace Lorlara
{
    /// <summary>
    /// Design ranges, one row per WoolType in enum order.
    /// </summary>
    public class Ranges : ScriptableObject
    {
        public RangesData[] dataArray;
    }

    [System.Serializable]
    public class RangesData
    {
        public string Id;
        public string Title;
    }
}
