using UnityEngine;

namespace Lorlara
{
    /// <summary>
    /// The design catalogue in unlock order; Range is the WoolType index, Unlockconditions
    /// is [GameStats key, count] or empty.
    /// </summary>
    public class Designs : ScriptableObject
    {
        public DesignsData[] dataArray;
    }

    [System.Serializable]
    public class DesignsData
    {
        public string Id;
        public string Title;
        public int Range;
        public int Researchcost;
        public int Woolcost;
        public int Sellprice;
        public int Unlockxp;
        public int Researchxp;
        public int Sellxp;
        public int Researchtaps;
        public int Stationtaps;
        public string[] Unlockconditions;
    }
}
