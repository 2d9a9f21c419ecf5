using UnityEngine;

namespace Lorlara
{
    /// <summary>
    /// Sheep by level; row i: Cost to reach level i, wool per shear (Woolamount) and
    /// seconds to grow it again (Growtime).
    /// </summary>
    public class Sheep1 : ScriptableObject
    {
        public Sheep1Data[] dataArray;
    }

    [System.Serializable]
    public class Sheep1Data
    {
        public int Cost;
        public int Woolamount;
        public float Growtime;
    }
}
