using UnityEngine;

namespace Lorlara
{
    /// <summary>
    /// Wool store by level; row i: Price [coins, buttons] to reach level i ("0": not
    /// in that currency) and Maxwool, the cap of each wool at level i.
    /// </summary>
    public class WoolStore : ScriptableObject
    {
        public WoolStoreData[] dataArray;
    }

    [System.Serializable]
    public class WoolStoreData
    {
        public string[] Price;
        public int Maxwool;
    }
}
