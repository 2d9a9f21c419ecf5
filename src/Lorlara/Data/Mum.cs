using UnityEngine;

namespace Lorlara
{
    /// <summary>
    /// Mum (research) by level; row i: Cost of level i+1, price bonus %, work per second,
    /// shown speed and quality.
    /// </summary>
    public class Mum : ScriptableObject
    {
        public MumData[] dataArray;
    }

    [System.Serializable]
    public class MumData
    {
        public int Cost;
        public float Priceincrease;
        public float Workerpersecond;
        public float Speed;
        public float Quality;
    }
}
