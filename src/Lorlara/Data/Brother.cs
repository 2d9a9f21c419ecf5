using UnityEngine;

namespace Lorlara
{
    /// <summary>
    /// Brother (sell) by level; row i: Cost of level i+1, price bonus %, work per second,
    /// display stock (Speed) and quality.
    /// </summary>
    public class Brother : ScriptableObject
    {
        public BrotherData[] dataArray;
    }

    [System.Serializable]
    public class BrotherData
    {
        public int Cost;
        public float Priceincrease;
        public float Workerpersecond;
        public float Speed;
        public float Quality;
    }
}
