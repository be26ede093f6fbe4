// Stand-in for UnityEngine.Time: the length of the current frame, set by the host's frame loop.
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; set; }
    }
}
