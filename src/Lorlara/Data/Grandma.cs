using UnityEngine;

namespace Lorlara
{
    /// <summary>
    /// Grandma (knit) by level; row i: Cost of level i+1, price bonus %, work per second,
    /// shown speed and quality.
    /// </summary>
    public class Grandma : ScriptableObject
    {
        public GrandmaData[] dataArray;
    }

    [System.Serializable]
    public class GrandmaData
    {
        public int Cost;
        public float Priceincrease;
        public float Workerpersecond;
        public float Speed;
        public float Quality;
    }
}
