/*
 * Serializable record pairing an achievement with whether it is completed and its current progress
 * value.
 */
using UnityEngine;

namespace Lorlara
{
    [System.Serializable]
    public class TempAchivementData
    {
        public Achievement data;
        public bool completed;                          //False is incomplete
        public float curValue;

        public TempAchivementData(Achievement Data, bool Completed, float CurValue)
        {
            data = Data;
            completed = Completed;
            curValue = CurValue;
        }
    }
}
