// Stand-in for UnityEngine.Events.UnityAction: a listener without arguments.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
