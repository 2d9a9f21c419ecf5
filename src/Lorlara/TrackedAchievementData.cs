/*
 * Serializable pair of an achievement key and its tracked value.
 */
using UnityEngine;

namespace Lorlara
{
    [System.Serializable]
    public class TrackedAchievementData
    {
        public AchievementValues key;
        public float trackedValue;
    }
}
