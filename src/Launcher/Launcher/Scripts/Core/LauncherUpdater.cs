/*
 * A Unity component that, when Start runs, stores the LauncherData attached to its own GameObject
 * in a static field shared by every instance (null if none is attached), then calls Refresh on
 * each frame.
 */
using ICSharpCode.SharpZipLib.Zip;
using Launcher.Launcher.Scripts.Core;
using UnityEngine;

using Debug = UnityEngine.Debug;
using Launcher.Launcher.Scripts;

namespace launcher.launcher.scripts.Core
{
    public sealed class LauncherUpdater : MonoBehaviour
    {
        public static LauncherData _launcherData;
        private void Start()
        {
            CacheLauncherData();
        }
        private void Update()
        {
            Refresh();
        }
        public void CacheLauncherData()
        {
            _launcherData = gameObject.GetComponent(typeof(LauncherData)) as LauncherData;
        }
        public void Refresh()
        {
            
        }
    }
}
