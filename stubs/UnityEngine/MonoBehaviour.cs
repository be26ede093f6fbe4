// Stand-in for UnityEngine.MonoBehaviour: a script component attached to a GameObject. The host
// calls its message methods (Start, Update ...) as Unity would.
namespace UnityEngine
{
    public class MonoBehaviour
    {
        public GameObject gameObject { get; internal set; }
    }
}
