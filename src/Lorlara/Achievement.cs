namespace Lorlara
{
    /// <summary>
    /// One Play Games achievement: it is reached once the tracked value of key reaches goal.
    /// </summary>
    [System.Serializable]
    public class Achievement
    {
        public string id;
        public AchievementValues key;
        public float goal;
    }
}
