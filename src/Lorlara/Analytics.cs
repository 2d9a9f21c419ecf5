using UnityEngine;

namespace Lorlara
{
    /// <summary>
    /// Game events for analytics; with no analytics service they go to the log.
    /// </summary>
    public static class Analytics
    {
        public static void DesignResearched(string design)
        {
            Debug.Log("Analytics: design researched:" + design);
        }
    }
}
