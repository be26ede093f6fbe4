/*
 * A Unity component that, when Start runs, keeps the LauncherData attached to its own GameObject
 * in a private field (null if none is attached); its per-frame Update body is empty.
 */
using Launcher.Launcher.Scripts;
using UnityEngine;

namespace Launcher.Launcher.Scripts.Core
{
    public class MacOSUpdater : MonoBehaviour
    {
        private LauncherData _launcherData;

        private void Start()
        {
            CacheLauncherData();
        }

        private void Update()
        {
            
        }

        private void CacheLauncherData()
        {
            _launcherData = gameObject.GetComponent(typeof(LauncherData)) as LauncherData;
        }

    }
}
