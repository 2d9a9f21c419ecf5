// Stand-in for UnityEngine's Time: advances only as the host runs frames.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = EngineHost.FrameTime;
        public static float fixedTime { get; internal set; }
    }
}
