using UnityEngine;

namespace Lorlara
{
    /// <summary>
    /// Granddad (spin) by level; row i: Cost of level i+1, price bonus %, work per
    /// second, shown speed and quality.
    /// </summary>
    public class Grandpa : ScriptableObject
    {
        public GrandpaData[] dataArray;
    }

    [System.Serializable]
    public class GrandpaData
    {
        public int Cost;
        public float Priceincrease;
        public float Workerpersecond;
        public float Speed;
        public float Quality;
    }
}
