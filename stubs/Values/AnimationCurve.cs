// Stand-in for UnityEngine's AnimationCurve and Keyframe: keys joined by straight lines.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        /// Sorted by time.
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        /// Linear between keys, flat beyond the ends; with no keys, t clamped to 0..1.
        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0)
            {
                return Mathf.Clamp01(time);
            }
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    Keyframe from = keys[i - 1];
                    Keyframe to = keys[i];
                    float span = to.time - from.time;
                    return span <= 0f ? to.value : from.value + (to.value - from.value) * (time - from.time) / span;
                }
            }
            return keys[keys.Length - 1].value;
        }
    }
}
