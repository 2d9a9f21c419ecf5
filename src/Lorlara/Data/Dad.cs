using UnityEngine;

namespace Lorlara
{
    /// <summary>
    /// Dad (dye) by level; row i: Cost of level i+1, price bonus %, work per second,
    /// shown speed and quality.
    /// </summary>
    public class Dad : ScriptableObject
    {
        public DadData[] dataArray;
    }

    [System.Serializable]
    public class DadData
    {
        public int Cost;
        public float Priceincrease;
        public float Workerpersecond;
        public float Speed;
        public float Quality;
    }
}
