namespace Launcher.Launcher.Scripts.UI
{
    using UnityEngine;

    /// <summary>
    /// The bar's fill, from 0 (empty) to 1 (full).
    /// </summary>
    public sealed class ProgressBar : MonoBehaviour
    {
        public float Progress;
    }
}
