namespace Launcher.Launcher.Scripts.UI
{
    using UnityEngine;

    /// <summary>
    /// The screen's message dialog.
    /// </summary>
    public sealed class Dialog : MonoBehaviour
    {
    }
}
