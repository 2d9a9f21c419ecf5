using UnityEngine;

namespace Lorlara
{
    /// <summary>
    /// Seconds of game time since it was last assigned; assigning 0 restarts it.
    /// </summary>
    public struct TimeSince
    {
        private float time;

        public static implicit operator float(TimeSince ts)
        {
            return Time.time - ts.time;
        }

        public static implicit operator TimeSince(float ts)
        {
            return new TimeSince { time = Time.time - ts };
        }
    }
}
