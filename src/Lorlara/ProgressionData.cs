/*
 * Serializable flags that record whether each of two tutorials has been completed; both start
 * false.
 */
using UnityEngine;
using Lorlara.Rewards;
using Lorlara.Tutorial;

namespace Lorlara
{
    [System.Serializable]
    public class ProgressionData
    {
        public bool completedFirstTutorial = false;
        public bool completedOrdersTutorial = false;
    }
}
