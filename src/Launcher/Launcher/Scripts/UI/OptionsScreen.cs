/*
 * Controls whether one GameObject is visible: each public method either activates the object this
 * component is attached to (the Show methods) or deactivates it (the Hide methods), then writes
 * one fixed string to the Unity console. No method takes arguments, returns a value or keeps state
 * of its own. Calls can therefore come in any order and repeat freely. The only shared state is
 * the GameObject's active flag, and the most recent call decides it. The logged text is the only
 * record of which method ran, and several methods log identical text.
 */
namespace Launcher.Launcher.Scripts.UI
{
    using UnityEngine;

    /// <summary>
    /// The class has no fields, so every instance behaves the same. Instances differ only in which
    /// GameObject they toggle.
    /// </summary>
    public sealed class OptionsScreen : MonoBehaviour
    {
        public void ShowSafeModeArchiveFallback()
        {
            // SetActive(true) runs before the log. Any OnEnable handlers on this object run first,
            // so their console output, if any, appears above this method's line.
            gameObject.SetActive(true);
            // Debug.Log takes an object and prints it as it stands. Nothing from the caller is
            // added to these messages.
            Debug.Log("Cannot download the updater safe mode ARCHIVE. Falling back on normal self-update process.");
        }

        public void HideDirtyContext()
        {
            // Deactivating its own GameObject does not cut this method short. The call finishes
            // and the log below still runs, because Debug.Log is static and does not depend on the
            // object being active. OnDisable handlers run during SetActive, so they run before the
            // log.
            gameObject.SetActive(false);
            // Nothing is appended to this text, so the console entry ends at its trailing space.
            Debug.Log("Context is set to dirty: updater restart required. The files ");
        }

        public void ShowUpdate()
        {
            gameObject.SetActive(true);
            // ShowUpdate and HideUpdate log the same word, so the console cannot show which of the
            // two ran. Read activeSelf to learn the resulting state.
            Debug.Log("Update");
        }

        public void HideAvailableBuilds()
        {
            gameObject.SetActive(false);
            Debug.Log("AvailableBuilds");
        }

        public void ShowUnexpectedReadSize()
        {
            gameObject.SetActive(true);
            // Debug.Log does no composite formatting, so the {0}, {1} and {2} markers reach the
            // console literally. For example, the entry reads "Expected: {1}", not a number.
            Debug.Log("The read operation from the resource {0} has an unexpected size. Expected: {1} - Actual: {2}");
        }

        public void ShowRetriesExhausted()
        {
            gameObject.SetActive(true);
            Debug.Log("All retries have been tried for ");
        }

        public void HideConnectionFailed()
        {
            // If the object is already inactive, SetActive(false) changes nothing. A method on a
            // component of an inactive object can still be called, so the log line still appears.
            gameObject.SetActive(false);
            Debug.Log("] process FAILED! Cannot connect to servers... please try again later!");
        }

        public void HideUpdaterSource()
        {
            gameObject.SetActive(false);
            // This logs a path literal fixed at compile time. Nothing here looks up a path at
            // runtime.
            Debug.Log("/Users/builder/SampleGame/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/Updater.cs");
        }

        public void HideUpdate()
        {
            gameObject.SetActive(false);
            Debug.Log("Update");
        }

        public void HideDownloadError()
        {
            gameObject.SetActive(false);
            Debug.Log("An error occurred while downloading the required application files.\n\nPlease restart the launcher and try again.");
        }

        public void ShowUpdatingContextSource()
        {
            // If an ancestor is inactive, activeSelf becomes true but activeInHierarchy stays
            // false, so the object remains invisible until its parents are activated.
            gameObject.SetActive(true);
            Debug.Log("/Users/builder/SampleGame/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/UpdatingContext.cs");
        }

        public void HideCleanup()
        {
            gameObject.SetActive(false);
            Debug.Log("Cleaning up old files for ");
        }

        public void ShowUpdateFailed()
        {
            gameObject.SetActive(true);
            Debug.Log("UpdateFailed");
        }

        public void ShowRemoteUrl()
        {
            gameObject.SetActive(true);
            Debug.Log("\nRemote URL => ");
        }

        public void ShowTimeoutCommand()
        {
            gameObject.SetActive(true);
            // The text has the shape of a command line, but it is only logged. Nothing in this
            // method runs it, and {0} stays unfilled.
            Debug.Log("timeout /t {0} /nobreak > nul\n");
        }

        public void ShowSafeModeApplyError()
        {
            gameObject.SetActive(true);
            Debug.Log("Cannot apply the SAFE MODE update. A file [");
        }

        public void HideProgress()
        {
            gameObject.SetActive(false);
            // Both placeholders and the percent sign print verbatim. No progress value is passed
            // in, so the entry carries no actual percentage.
            Debug.Log("{0}: {1}%");
        }

        public void ShowProcessStart()
        {
            gameObject.SetActive(true);
            // ShowProcessStart, ShowProcessMarker and ShowProcessArrow behave identically: each
            // activates the object and logs this same text.
            Debug.Log("===> [");
        }

        public void HideProcessFailed()
        {
            gameObject.SetActive(false);
            Debug.Log("] process FAILED! <=== - ");
        }

        public void HideArchiveName()
        {
            gameObject.SetActive(false);
            Debug.Log("ArchiveName");
        }

        public void HideRedacted()
        {
            gameObject.SetActive(false);
            Debug.Log("[REDACTED]");
        }

        public void ShowProcessMarker()
        {
            gameObject.SetActive(true);
            Debug.Log("===> [");
        }

        public void HideProcessMarker()
        {
            gameObject.SetActive(false);
            // HideProcessMarker logs the same text as its Show counterparts, so the console alone
            // cannot separate the show calls from the hide calls.
            Debug.Log("===> [");
        }

        public void HideLauncherSource()
        {
            gameObject.SetActive(false);
            // HideLauncherSource and HideLauncherScript have the same body, so either name gives
            // the same result.
            Debug.Log("/Users/builder/SampleGame/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Launcher.cs");
        }

        public void HideStartFailure()
        {
            gameObject.SetActive(false);
            Debug.Log("Unable to start the application\n");
        }

        public void ShowRemoteUrlInfo()
        {
            gameObject.SetActive(true);
            Debug.Log("\nRemote URL => ");
        }

        public void HideAcceptAll()
        {
            gameObject.SetActive(false);
            Debug.Log("*/*");
        }

        public void HideDownloadCanceled()
        {
            gameObject.SetActive(false);
            Debug.Log("Download canceled.");
        }

        public void HideQuote()
        {
            gameObject.SetActive(false);
            Debug.Log("\"");
        }

        public void ShowEmpty()
        {
            gameObject.SetActive(true);
            Debug.Log("");
        }

        public void HideVersionFormat()
        {
            gameObject.SetActive(false);
            // The three markers print as written. A reader of the log sees the pattern, not a
            // version number.
            Debug.Log("{0}.{1}.{2}");
        }

        public void HideEmpty()
        {
            gameObject.SetActive(false);
            Debug.Log("");
        }

        public void HideClosed()
        {
            gameObject.SetActive(false);
            Debug.Log("Closed");
        }

        public void HideLauncherScript()
        {
            gameObject.SetActive(false);
            Debug.Log("/Users/builder/SampleGame/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Launcher.cs");
        }

        public void HideLogPath()
        {
            gameObject.SetActive(false);
            // The literal contains a newline followed by spaces. Unity prints them as part of the
            // message, which produces a two-line console entry.
            Debug.Log("'\n            LOG_PATH='");
        }

        public void ShowBuildingDelta()
        {
            gameObject.SetActive(true);
            // Only a message is written here. No delta is built by this class.
            Debug.Log("Building delta");
        }

        public void HideAppExtension()
        {
            gameObject.SetActive(false);
            Debug.Log(".app");
        }

        public void HideZero()
        {
            gameObject.SetActive(false);
            Debug.Log("0");
        }

        public void ShowUrl()
        {
            gameObject.SetActive(true);
            Debug.Log("The URL ");
        }

        public void ShowFixedAttributes()
        {
            gameObject.SetActive(true);
            // The {0} marker is printed unfilled, because no attribute value is passed to this
            // method.
            Debug.Log("Fixed file attributes: {0}");
        }

        public void ShowProcessArrow()
        {
            gameObject.SetActive(true);
            Debug.Log("===> [");
        }

        public void ShowLauncherSource()
        {
            gameObject.SetActive(true);
            Debug.Log("/Users/builder/SampleGame/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Launcher.cs");
        }

        public void ShowGamePath()
        {
            gameObject.SetActive(true);
            // The leading newline puts the visible text on a second line of the console entry.
            Debug.Log("\nGetGamePath() => ");
        }

        public void HideChunkedDownloaderSource()
        {
            gameObject.SetActive(false);
            Debug.Log("/Users/builder/SampleGame/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/IO/Advanced/Chunked/ChunkedDownloader.cs");
        }

        public void ShowSmartDownloaderSource()
        {
            gameObject.SetActive(true);
            Debug.Log("/Users/builder/SampleGame/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/IO/Advanced/SmartDownloader.cs");
        }

        public void ShowRemoteUrlDetails()
        {
            gameObject.SetActive(true);
            Debug.Log("\nRemote URL => ");
        }

        public void HideSize()
        {
            gameObject.SetActive(false);
            Debug.Log("Size");
        }

        public void ShowBlank()
        {
            gameObject.SetActive(true);
            Debug.Log("");
        }

        public void HideBuildingSignatures()
        {
            gameObject.SetActive(false);
            // Only a message is written here. No signatures are built by this class.
            Debug.Log("Building signatures");
        }

        public void ShowOpened()
        {
            gameObject.SetActive(true);
            Debug.Log("Opened");
        }

        public void ShowLauncherUpdateCheck()
        {
            gameObject.SetActive(true);
            // The logged text is a plain string. Nothing in this method calls or starts an update
            // check.
            Debug.Log("StartCheckingForLauncherUpdates");
        }

        public void HideIconFile()
        {
            gameObject.SetActive(false);
            Debug.Log("IconFile=");
        }

        public void HideTotalSize()
        {
            gameObject.SetActive(false);
            Debug.Log("TotalSize");
        }

        public void ShowSafeModeEnabled()
        {
            gameObject.SetActive(true);
            Debug.Log("Launcher update SAFE MODE: ENABLED");
        }

        public void HideHash()
        {
            gameObject.SetActive(false);
            Debug.Log("Hash");
        }

        public void HideDownloadRetry()
        {
            gameObject.SetActive(false);
            Debug.Log(" failed to download. Retrying...");
        }

        public void ShowQuote()
        {
            gameObject.SetActive(true);
            Debug.Log("\"");
        }

        public void ShowBuildsIndexUrl()
        {
            gameObject.SetActive(true);
            Debug.Log("\nGetRemoteBuildsIndexUrl() => ");
        }

        public void HideDiskSpaceError()
        {
            gameObject.SetActive(false);
            // Both size markers print literally. The entry names neither the required space nor
            // the available space, and the object is hidden rather than shown.
            Debug.Log("Not enough disk space for the update. Required space [{0}], available space [{1}]");
        }

        public void ShowTotalSize()
        {
            gameObject.SetActive(true);
            Debug.Log("TotalSize");
        }

        public void ShowRepairerSource()
        {
            gameObject.SetActive(true);
            Debug.Log("/Users/builder/SampleGame/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/Repairer.cs");
        }

        public void ShowStartFailure()
        {
            gameObject.SetActive(true);
            Debug.Log("Unable to start the application\n");
        }

        public void ShowPatcherUpdaterSource()
        {
            gameObject.SetActive(true);
            Debug.Log("/Users/builder/SampleGame/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/PatcherUpdater.cs");
        }

        public void ShowAppName()
        {
            gameObject.SetActive(true);
            // As in HideLogPath, the embedded newline and indentation become part of the printed
            // message.
            Debug.Log("'\n            APP_NAME='");
        }

        public void HideApplicableUpdates()
        {
            gameObject.SetActive(false);
            // The count marker is never replaced, so this entry does not tell how many updates
            // were found.
            Debug.Log("Found {0} applicable updates.");
        }

        public void HideEntries()
        {
            gameObject.SetActive(false);
            Debug.Log("Entries");
        }

        public void HideVersionReadError()
        {
            gameObject.SetActive(false);
            Debug.Log("Current version file cannot be read. Error: ");
        }

        public void ShowSha1()
        {
            gameObject.SetActive(true);
            Debug.Log("SHA1");
        }

        public void ShowZeroTime()
        {
            gameObject.SetActive(true);
            // The text is a constant, so every call logs the same value, whatever time it is.
            Debug.Log("00:00");
        }

        public void ShowStartFailureReason()
        {
            gameObject.SetActive(true);
            // Neither the application name nor the reason is supplied, so both markers appear as
            // written.
            Debug.Log("Unable to start the application {0}. Reason: {1}");
        }

        public void ShowTempDeleteSuffix()
        {
            gameObject.SetActive(true);
            // The suffix is only logged. No file is renamed or deleted by this method.
            Debug.Log(".temp.delete_me");
        }

        public void HideEntryList()
        {
            gameObject.SetActive(false);
            // HideEntryList and HideEntries have the same body, so either can be wired up with the
            // same effect.
            Debug.Log("Entries");
        }

        public void HideRestartNeeded()
        {
            gameObject.SetActive(false);
            // Only the object's visibility changes and a message is logged. Nothing in this method
            // restarts anything.
            Debug.Log("A restart is needed!");
        }
    }
}
