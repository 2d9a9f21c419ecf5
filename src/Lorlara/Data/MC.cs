using UnityEngine;

namespace Lorlara
{
    /// <summary>
    /// MC (QA) by level; row i: Cost of level i+1, price bonus %, work per second,
    /// shown speed and quality.
    /// </summary>
    public class MC : ScriptableObject
    {
        public MCData[] dataArray;
    }

    [System.Serializable]
    public class MCData
    {
        public int Cost;
        public float Priceincrease;
        public float Workerpersecond;
        public float Speed;
        public float Quality;
    }
}
