using UnityEngine;

namespace Lorlara
{
    /// <summary>
    /// Player levels; row i holds the total xp needed for level i (level 1 needs none).
    /// </summary>
    public class Levels : ScriptableObject
    {
        public LevelsData[] dataArray;
    }

    [System.Serializable]
    public class LevelsData
    {
        public float Xpneeded;
    }
}
