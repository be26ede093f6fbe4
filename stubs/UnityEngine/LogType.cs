// Stand-in for UnityEngine.LogType: the kind of a log entry.
namespace UnityEngine
{
    public enum LogType
    {
        Log,
        Exception
    }
}
