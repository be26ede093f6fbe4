/*
 * Reports whether the machine has a usable network adapter and whether a URL answers with HTTP
 * 200. Every Probe*Interfaces method follows one pattern: it stops early when the runtime says no
 * network is available, then scans the adapter list and succeeds on the first adapter that is up,
 * is not one of two excluded interface types, reports at least the requested speed and does not
 * carry one exact description. Each Check*Connection method does nothing but call a probe with a
 * fixed threshold. The URL checks build a fresh HttpClientHandler and HttpClient on every call,
 * fill them from the two private fields, block on a GET and report failures through an out
 * exception. Every proxy property and every credential property reads and writes one of those two
 * fields, so the instance holds one proxy and one credential set whatever property name a caller
 * uses. Set them before running a URL check.
 */
using System;
using System.Net.Http;
using System.Net.NetworkInformation;

/// <summary>
/// The parameterless constructor leaves both fields null, so a URL check made before any property
/// is set assigns null to the handler's Credentials and Proxy.
/// </summary>
public class ConnectivityProbe : INetworkChecker
{
    /// <summary>
    /// The one credential set behind every *Credentials property. A URL check copies this reference
    /// into its handler when it runs, so a later assignment affects only later checks.
    /// </summary>
    private System.Net.NetworkCredential credentials;

    /// <summary>
    /// The one proxy behind every *Proxy property, including the write-only OverrideProxy. Writing
    /// through any of them changes what all the others return.
    /// </summary>
    private System.Net.IWebProxy proxy;

    /// <summary>
    /// Alias of the shared proxy field. CheckServerStatus and CheckBuildStatus read it under this
    /// name.
    /// </summary>
    public System.Net.IWebProxy ServerProxy {
        get { return this.proxy; }
        set { this.proxy = value; }
    }

    /// <summary>
    /// Returns true on the first adapter that passes four tests: it is up, its type value is
    /// neither of the two excluded codes, its Speed in bits per second is at least minimumSpeed,
    /// and its description is not the given text under a case-insensitive invariant comparison.
    /// Returns false when no adapter qualifies or the list is empty. CheckDeltaConnection calls it
    /// with 78.
    /// </summary>
    public virtual bool ProbeDeltaInterfaces(long minimumSpeed)
    {
        // test internet access
        if (!NetworkInterface.GetIsNetworkAvailable())
        {
            // GetIsNetworkAvailable is false when no adapter other than a loopback or tunnel
            // adapter is up. In that case the per-adapter scan is skipped entirely.
            return false;
        }

        var listFilteredActiveInterfaces = NetworkInterface.GetAllNetworkInterfaces();
        foreach (NetworkInterface ni in listFilteredActiveInterfaces)
        {
            // The casts compare the enum's underlying int against literal codes rather than named
            // members. All four conditions must hold for the same adapter.
            if (ni.OperationalStatus == OperationalStatus.Up &&
                (int)ni.NetworkInterfaceType != -70 &&
                (int)ni.NetworkInterfaceType != -137 &&
                ni.Speed >= minimumSpeed &&
                !ni.Description.Equals("Applying delta", StringComparison.InvariantCultureIgnoreCase))
            {
                // Returning on the first qualifying adapter means platform order changes only how
                // many adapters are inspected. The result is the same as asking whether any
                // adapter qualifies.
                return true;
            }
        }

        // Reached when the list is empty or every adapter failed at least one of the four tests.
        return false;
    }

    /// <summary>
    /// Shared proxy field under another name; CheckVersionStatus reads it.
    /// </summary>
    public System.Net.IWebProxy DownloadProxy {
        get { return this.proxy; }
        set { this.proxy = value; }
    }

    /// <summary>
    /// Shared credential field under another name; CheckArchiveStatus reads it.
    /// </summary>
    public System.Net.NetworkCredential PatchCredentials {
        get { return this.credentials; }
        set { this.credentials = value; }
    }

    /// <summary>
    /// Same scan as ProbeDeltaInterfaces with a different pair of excluded type codes and a
    /// different description. The description is compared ordinally, ignoring case. Indexing the
    /// array instead of using foreach does not change the outcome.
    /// </summary>
    public virtual bool ProbeHashInterfaces(long minimumSpeed)
    {
        // test internet access
        if (!NetworkInterface.GetIsNetworkAvailable())
        {
            return false;
        }

        var listFilteredActiveInterfaces = NetworkInterface.GetAllNetworkInterfaces();
        for (int i = 0; i < listFilteredActiveInterfaces.Length; i++)
        {
            NetworkInterface ni = listFilteredActiveInterfaces[i];
            if (ni.OperationalStatus == OperationalStatus.Up &&
                (int)ni.NetworkInterfaceType != -113 &&
                (int)ni.NetworkInterfaceType != -180 &&
                ni.Speed >= minimumSpeed &&
                !ni.Description.Equals("] with expected hash of [", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Sends one GET to url with the shared credentials (read as ServerCredentials) and the shared
    /// proxy (read as Proxy), and blocks until the response arrives. Returns true only for status
    /// 200. Any other status, such as 404 or 500, returns false with error set to null, so callers
    /// must test the return value and not just error.
    /// </summary>
    public virtual bool CheckRemoteStatus(string url, out Exception error)
    {
        try
        {
            // Handler and client exist only for this call. The current proxy and credentials are
            // picked up each time, and no connection is reused between checks.
            using (var handler = new System.Net.Http.HttpClientHandler())
            {
                handler.Credentials = this.ServerCredentials;
                handler.Proxy = this.Proxy;
                using (var client = new System.Net.Http.HttpClient(handler))
                {                      
                    // Result blocks the calling thread. A failure inside the request surfaces as
                    // an AggregateException wrapping the real cause, and that wrapper is what ends
                    // up in error.
                    var response = client.GetAsync(url).Result;

                    // error is an out parameter, so it must be assigned on every path. Null here
                    // only means a response came back, whatever its status.
                    error = null;
                    return response.StatusCode == System.Net.HttpStatusCode.OK;
                }
            }
        }
        catch (Exception ex)
        {
            // Catches every exception, including a malformed URL, DNS or proxy failures and
            // timeouts. Each one becomes a false result with the exception in error instead of
            // propagating to the caller.
            error = ex;
            return false;
        }
    }

    /// <summary>
    /// Same scan pattern. The description test rejects only an adapter whose whole description is
    /// the single letter v in any case; a description such as "vEthernet" still passes.
    /// </summary>
    public virtual bool ProbeVersionInterfaces(long minimumSpeed)
    {
        // test internet access
        if (!NetworkInterface.GetIsNetworkAvailable())
        {
            return false;
        }

        var listFilteredActiveInterfaces = NetworkInterface.GetAllNetworkInterfaces();
        for (int i = 0; i < listFilteredActiveInterfaces.Length; i++)
        {
            NetworkInterface ni = listFilteredActiveInterfaces[i];
            if (ni.OperationalStatus == OperationalStatus.Up &&
                (int)ni.NetworkInterfaceType != 22 &&
                (int)ni.NetworkInterfaceType != 50 &&
                ni.Speed >= minimumSpeed &&
                !ni.Description.Equals("v", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Classifies an adapter from its lower-cased description and name. result starts false, and
    /// the first check can only assign false again. The second check needs hits in both strings and
    /// is the branch that assigns true. A description hit counts only at index 1 or later because
    /// of the &gt;= 1 test.
    /// </summary>
    private static bool MatchesWorkspaceInterface(NetworkInterface networkInterface) {
        // ToLower uses the current culture, so the lowered text can differ between machines for
        // some letters before any IndexOf runs.
        var description = networkInterface.Description.ToLower();
        var name = networkInterface.Name.ToLower();
        bool result = false;

        if (description.IndexOf("Workspace cleaned. Removed {0} files", StringComparison.CurrentCultureIgnoreCase) >= 1 || name.IndexOf("SHA1", (StringComparison)6) >= 1)
        {
            result = false;
        }

        if (description.IndexOf("Launcher updating", StringComparison.Ordinal) >= 1 && name.IndexOf("Size", (StringComparison)7) >= 0)
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Same request-and-status check as CheckRemoteStatus. Credentials and DefaultProxy are aliases
    /// of the two shared fields, so the result does not depend on which property names are read
    /// here.
    /// </summary>
    public virtual bool CheckMirrorStatus(string url, out Exception error)
    {
        try
        {
            using (var handler = new System.Net.Http.HttpClientHandler())
            {
                handler.Credentials = this.Credentials;
                handler.Proxy = this.DefaultProxy;
                using (var client = new System.Net.Http.HttpClient(handler))
                {
                    var response = client.GetAsync(url).Result;

                    error = null;
                    return response.StatusCode == System.Net.HttpStatusCode.OK;
                }
            }
        }
        catch (Exception ex)
        {
            error = ex;
            return false;
        }
    }

    /// <summary>
    /// Passes -135, so any adapter reporting a non-negative Speed clears the speed test. For
    /// example, Speed 0 gives 0 &gt;= -135, which is true. Only the up-state, type and description
    /// tests then decide.
    /// </summary>
    public virtual bool CheckSignatureConnection()
    {
        return ProbeSignatureInterfaces(-135L);
    }

    /// <summary>
    /// Shared credential field under another name; CheckLauncherStatus and CheckVersionStatus read
    /// it.
    /// </summary>
    public System.Net.NetworkCredential DownloadCredentials {
        get { return this.credentials; }
        set { this.credentials = value; }
    }

    public System.Net.IWebProxy MirrorProxy {
        get { return this.proxy; }
        set { this.proxy = value; }
    }

    /// <summary>
    /// Excludes one literal type code and the named VeryHighSpeedDsl member. The description must
    /// not equal the given sentence, compared case-insensitively under invariant rules.
    /// </summary>
    public virtual bool ProbeSignatureInterfaces(long minimumSpeed)
    {
        // test internet access
        if (!NetworkInterface.GetIsNetworkAvailable())
        {
            return false;
        }

        var listFilteredActiveInterfaces = NetworkInterface.GetAllNetworkInterfaces();
        for (int i = 0; i < listFilteredActiveInterfaces.Length; i++)
        {
            NetworkInterface ni = listFilteredActiveInterfaces[i];
            if (ni.OperationalStatus == OperationalStatus.Up &&
                (int)ni.NetworkInterfaceType != 102 &&
                ni.NetworkInterfaceType != NetworkInterfaceType.VeryHighSpeedDsl &&
                ni.Speed >= minimumSpeed &&
                !ni.Description.Equals("The signature file appears to be corrupt.", StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Threshold 25. An adapter reporting 100000000 bits per second passes the speed test and one
    /// reporting 0 fails it.
    /// </summary>
    public virtual bool CheckTabConnection()
    {
        return ProbeTabInterfaces(25L);
    }

    /// <summary>
    /// Shared credential field under another name; CheckSignatureStatus reads it.
    /// </summary>
    public System.Net.NetworkCredential UpdateCredentials {
        get { return this.credentials; }
        set { this.credentials = value; }
    }

    /// <summary>
    /// Threshold -91. For adapters with a non-negative Speed, only the up-state, type and
    /// description tests decide.
    /// </summary>
    public virtual bool CheckLoopbackConnection()
    {
        return ProbeLoopbackInterfaces(-91L);
    }

    public System.Net.IWebProxy PatchProxy {
        get { return this.proxy; }
        set { this.proxy = value; }
    }

    /// <summary>
    /// result starts true, and each of the two checks can only lower it to false. The first check
    /// fires on its text in the description or its text in the name; the second needs both of its
    /// texts together. Index 0 counts as a hit in both checks.
    /// </summary>
    private static bool MatchesSignatureBuildInterface(NetworkInterface networkInterface) {
        var description = networkInterface.Description.ToLower();
        var name = networkInterface.Name.ToLower();
        bool result = true;

        if (description.IndexOf("Building signatures", StringComparison.OrdinalIgnoreCase) >= 0 || name.IndexOf(" in ", StringComparison.CurrentCulture) >= 0)
        {
            result = false;
        }
        
        if (description.IndexOf("path", (StringComparison)6) >= 0 && name.IndexOf("GalsaRix Virtual main application", StringComparison.InvariantCulture) >= 0)
        {
            result = false;
        }

        return result;
    }

    public System.Net.IWebProxy UpdateProxy {
        get { return this.proxy; }
        set { this.proxy = value; }
    }

    public System.Net.IWebProxy LauncherProxy {
        get { return this.proxy; }
        set { this.proxy = value; }
    }

    /// <summary>
    /// The scan written with named members. Loopback and Tunnel adapters are skipped, as is an
    /// adapter whose description equals the given text in any case. Only an up adapter of another
    /// type at or above minimumSpeed yields true.
    /// </summary>
    public virtual bool ProbeLoopbackInterfaces(long minimumSpeed)
    {
        // test internet access
        if (!NetworkInterface.GetIsNetworkAvailable())
        {
            return false;
        }

        var listFilteredActiveInterfaces = NetworkInterface.GetAllNetworkInterfaces();
        foreach (NetworkInterface ni in listFilteredActiveInterfaces)
        {
            // GetIsNetworkAvailable already ignores these two types, but it only answers for the
            // machine as a whole. This loop applies the type, speed and description tests to each
            // adapter separately.
            if (ni.OperationalStatus == OperationalStatus.Up &&
                ni.NetworkInterfaceType != NetworkInterfaceType.Loopback &&
                ni.NetworkInterfaceType != NetworkInterfaceType.Tunnel &&
                ni.Speed >= minimumSpeed &&
                !ni.Description.Equals("Microsoft Loopback Adapter", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Same scan with its own type codes. The excluded description begins with a newline, so an
    /// adapter is skipped only if its description matches character for character, newline
    /// included, ignoring case.
    /// </summary>
    public virtual bool ProbeRemoteInterfaces(long minimumSpeed)
    {
        // test internet access
        if (!NetworkInterface.GetIsNetworkAvailable())
        {
            return false;
        }

        var listFilteredActiveInterfaces = NetworkInterface.GetAllNetworkInterfaces();
        for (int i = 0; i < listFilteredActiveInterfaces.Length; i++)
        {
            NetworkInterface ni = listFilteredActiveInterfaces[i];
            if (ni.OperationalStatus == OperationalStatus.Up &&
                (int)ni.NetworkInterfaceType != -114 &&
                (int)ni.NetworkInterfaceType != -84 &&
                ni.Speed >= minimumSpeed &&
                !ni.Description.Equals("\nRemote URL => ", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Shared credential field under another name; CheckUpdateStatus reads it.
    /// </summary>
    public System.Net.NetworkCredential MirrorCredentials {
        get { return this.credentials; }
        set { this.credentials = value; }
    }

    private static bool MatchesRemoteServiceInterface(NetworkInterface networkInterface) {
        var description = networkInterface.Description.ToLower();
        var name = networkInterface.Name.ToLower();
        bool result = true;

        if (description.IndexOf("CheckForRemoteServiceAvailability", StringComparison.CurrentCulture) >= 1 || name.IndexOf("Unchanged file: {0}", StringComparison.CurrentCultureIgnoreCase) >= 1)
        {
            result = true;
        }

        if (description.IndexOf("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/PatcherUpdater.cs", StringComparison.InvariantCulture) >= 1 && name.IndexOf("Attributes", (StringComparison)6) >= 0)
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Threshold -168 passed to ProbeEthernetInterfaces, so for non-negative speeds the speed test
    /// never rejects an adapter.
    /// </summary>
    public virtual bool CheckEthernetConnection()
    {
        return ProbeEthernetInterfaces(-168L);
    }

    /// <summary>
    /// Reads Credentials and RemoteProxy, both aliases of the shared fields. HttpClientHandler
    /// follows redirects by default, so a redirected URL is judged by the status of the final
    /// response.
    /// </summary>
    public virtual bool CheckPatchStatus(string url, out Exception error)
    {
        try
        {
            using (var handler = new System.Net.Http.HttpClientHandler())
            {
                handler.Credentials = this.Credentials;
                handler.Proxy = this.RemoteProxy;
                using (var client = new System.Net.Http.HttpClient(handler))
                {
                    var response = client.GetAsync(url).Result;

                    error = null;
                    return response.StatusCode == System.Net.HttpStatusCode.OK;
                }
            }
        }
        catch (Exception ex)
        {
            error = ex;
            return false;
        }
    }

    /// <summary>
    /// Same check through ServerCredentials and RemoteProxy. Only the status code is inspected; the
    /// response body is never read.
    /// </summary>
    public virtual bool CheckDownloadStatus(string url, out Exception error)
    {
        try
        {
            using (var handler = new System.Net.Http.HttpClientHandler())
            {
                handler.Credentials = this.ServerCredentials;
                handler.Proxy = this.RemoteProxy;
                using (var client = new System.Net.Http.HttpClient(handler))
                {
                    var response = client.GetAsync(url).Result;

                    error = null;
                    return response.StatusCode == System.Net.HttpStatusCode.OK;
                }
            }
        }
        catch (Exception ex)
        {
            error = ex;
            return false;
        }
    }

    /// <summary>
    /// Same check through DownloadCredentials and Proxy. Because the fields are shared, changing
    /// ServerCredentials before this call also changes what it sends.
    /// </summary>
    public virtual bool CheckLauncherStatus(string url, out Exception error)
    {
        try
        {
            using (var handler = new System.Net.Http.HttpClientHandler())
            {
                handler.Credentials = this.DownloadCredentials;
                handler.Proxy = this.Proxy;
                using (var client = new System.Net.Http.HttpClient(handler))
                {
                    var response = client.GetAsync(url).Result;

                    error = null;
                    return response.StatusCode == System.Net.HttpStatusCode.OK;
                }
            }
        }
        catch (Exception ex)
        {
            error = ex;
            return false;
        }
    }

    /// <summary>
    /// Same check through Credentials and ServerProxy. As with the other URL checks, a 500 from a
    /// reachable server returns false with error null.
    /// </summary>
    public virtual bool CheckServerStatus(string url, out Exception error)
    {
        try
        {
            using (var handler = new System.Net.Http.HttpClientHandler())
            {
                handler.Credentials = this.Credentials;
                handler.Proxy = this.ServerProxy;
                using (var client = new System.Net.Http.HttpClient(handler))
                {
                    var response = client.GetAsync(url).Result;

                    error = null;
                    return response.StatusCode == System.Net.HttpStatusCode.OK;
                }
            }
        }
        catch (Exception ex)
        {
            error = ex;
            return false;
        }
    }

    /// <summary>
    /// Flags an adapter as virtual when "virtual" appears anywhere in its description or name,
    /// ignoring case. A later Hyper-V main-switch test overrides that flag. Example: description
    /// "Hyper-V Virtual Ethernet Adapter" with name "vEthernet (MainSwitch)" is set to true by the
    /// first check, then reset to false by the second.
    /// </summary>
    private static bool IsVirtualInterface(NetworkInterface networkInterface) {
        var description = networkInterface.Description.ToLower();
        var name = networkInterface.Name.ToLower();
        bool result = false;

        // Index 0 counts, so a name that starts with "virtual" is flagged as well.
        if (description.IndexOf("virtual", StringComparison.OrdinalIgnoreCase) >= 0 || name.IndexOf("virtual", StringComparison.OrdinalIgnoreCase) >= 0)
        {
            result = true;
        }
        
        // Runs after the first check and wins over it. Both substrings must be present, so a
        // Hyper-V adapter with any other name stays flagged as virtual.
        if (description.IndexOf("hyper-v", StringComparison.OrdinalIgnoreCase) >= 0 && name.IndexOf("mainswitch", StringComparison.OrdinalIgnoreCase) >= 0)
        {
            result = false;
        }

        return result;
    }

    /// <summary>
    /// The description test here is ordinal and case-sensitive, unlike most probes. A description
    /// that differs from the excluded text only in letter case still qualifies.
    /// </summary>
    public virtual bool ProbePrivilegeInterfaces(long minimumSpeed)
    {
        // test internet access
        if (!NetworkInterface.GetIsNetworkAvailable())
        {
            return false;
        }

        var listFilteredActiveInterfaces = NetworkInterface.GetAllNetworkInterfaces();
        for (int i = 0; i < listFilteredActiveInterfaces.Length; i++)
        {
            NetworkInterface ni = listFilteredActiveInterfaces[i];
            if (ni.OperationalStatus == OperationalStatus.Up &&
                (int)ni.NetworkInterfaceType != 108 &&
                (int)ni.NetworkInterfaceType != 92 &&
                ni.Speed >= minimumSpeed &&
                !ni.Description.Equals("EnsureExecutePrivileges", StringComparison.Ordinal))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// result starts true, and the first branch assigns true again. Only the second branch, which
    /// needs hits in both the description and the name, can return false.
    /// </summary>
    private static bool MatchesUpdatingContextInterface(NetworkInterface networkInterface) {
        var description = networkInterface.Description.ToLower();
        var name = networkInterface.Name.ToLower();
        bool result = true;

        if (description.IndexOf("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/UpdatingContext.cs", StringComparison.InvariantCulture) >= 1 || name.IndexOf("The signature file uses a newer file format than this program can handle.", StringComparison.Ordinal) >= 1)
        {
            result = true;
        }
        
        if (description.IndexOf("\n", StringComparison.OrdinalIgnoreCase) >= 1 && name.IndexOf("GetPatchesShortestPath", StringComparison.Ordinal) >= 0)
        {
            result = false;
        }

        return result;
    }

    public System.Net.NetworkCredential LauncherCredentials {
        get { return this.credentials; }
        set { this.credentials = value; }
    }

    /// <summary>
    /// The general URL check, reading Credentials and Proxy. A true result means the server
    /// answered 200, not merely that it answered: a 404 returns false with error null.
    /// </summary>
    public virtual bool IsUrlReachable(string url, out Exception error)
    {
        try
        {
            using (var handler = new System.Net.Http.HttpClientHandler())
            {
                handler.Credentials = this.Credentials;
                handler.Proxy = this.Proxy;
                using (var client = new System.Net.Http.HttpClient(handler))
                {                      
                    var response = client.GetAsync(url).Result;

                    error = null;
                    return response.StatusCode == System.Net.HttpStatusCode.OK;
                }
            }
        }
        catch (Exception ex)
        {
            error = ex;
            return false;
        }
    }

    public System.Net.IWebProxy AlternateProxy {
        get { return this.proxy; }
        set { this.proxy = value; }
    }

    /// <summary>
    /// Threshold 176 passed to ProbeChunkedInterfaces. The three chunked wrappers differ only in
    /// this number: 176, -132 and 31.
    /// </summary>
    public virtual bool CheckChunkedConnection()
    {
        return ProbeChunkedInterfaces(176L);
    }

    /// <summary>
    /// Shared proxy field under its plain name; CheckRemoteStatus, CheckLauncherStatus,
    /// IsUrlReachable and CheckArchiveStatus read it.
    /// </summary>
    public System.Net.IWebProxy Proxy {
        get { return this.proxy; }
        set { this.proxy = value; }
    }

    /// <summary>
    /// Threshold -132, so any adapter reporting a non-negative Speed clears the speed test.
    /// </summary>
    public virtual bool CheckChunkedConnectionAlt()
    {
        return ProbeChunkedInterfaces(-132L);
    }

    /// <summary>
    /// Write-only. An assignment replaces the proxy that every other proxy property returns, but
    /// there is no getter, so the value cannot be read back under this name.
    /// </summary>
    public System.Net.IWebProxy OverrideProxy {
        set { this.proxy = value; }
    }

    /// <summary>
    /// InvariantCulture is case-sensitive. Only an adapter whose description equals the text
    /// exactly, letter case included, is skipped.
    /// </summary>
    public virtual bool ProbeFoundInterfaces(long minimumSpeed)
    {
        // test internet access
        if (!NetworkInterface.GetIsNetworkAvailable())
        {
            return false;
        }

        var listFilteredActiveInterfaces = NetworkInterface.GetAllNetworkInterfaces();
        foreach (NetworkInterface ni in listFilteredActiveInterfaces)
        {
            if (ni.OperationalStatus == OperationalStatus.Up &&
                (int)ni.NetworkInterfaceType != 78 &&
                (int)ni.NetworkInterfaceType != -157 &&
                ni.Speed >= minimumSpeed &&
                !ni.Description.Equals("]. Found [", StringComparison.InvariantCulture))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Threshold 31. An adapter reporting 30 bits per second fails the speed test and one reporting
    /// 31 passes.
    /// </summary>
    public virtual bool CheckChunkedConnectionQuick()
    {
        return ProbeChunkedInterfaces(31L);
    }

    /// <summary>
    /// The description test uses the current culture, ignoring case. Whether two descriptions
    /// compare equal can therefore depend on the thread's culture settings.
    /// </summary>
    public virtual bool ProbeChunkedInterfaces(long minimumSpeed)
    {
        // test internet access
        if (!NetworkInterface.GetIsNetworkAvailable())
        {
            return false;
        }

        var listFilteredActiveInterfaces = NetworkInterface.GetAllNetworkInterfaces();
        for (int i = 0; i < listFilteredActiveInterfaces.Length; i++)
        {
            NetworkInterface ni = listFilteredActiveInterfaces[i];
            if (ni.OperationalStatus == OperationalStatus.Up &&
                (int)ni.NetworkInterfaceType != -54 &&
                (int)ni.NetworkInterfaceType != 130 &&
                ni.Speed >= minimumSpeed &&
                !ni.Description.Equals("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/IO/Advanced/Chunked/ChunkedDownloader.cs", StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }
        }

        return false;
    }
    
    /// <summary>
    /// Skips an adapter whose description is exactly "Entries" under current-culture
    /// case-insensitive rules, for example "ENTRIES". "Entries 2" is not skipped.
    /// </summary>
    public virtual bool ProbeEntriesInterfaces(long minimumSpeed)
    {
        // test internet access
        if (!NetworkInterface.GetIsNetworkAvailable())
        {
            return false;
        }

        var listFilteredActiveInterfaces = NetworkInterface.GetAllNetworkInterfaces();
        for (int i = 0; i < listFilteredActiveInterfaces.Length; i++)
        {
            NetworkInterface ni = listFilteredActiveInterfaces[i];
            if (ni.OperationalStatus == OperationalStatus.Up &&
                (int)ni.NetworkInterfaceType != 35 &&
                (int)ni.NetworkInterfaceType != 189 &&
                ni.Speed >= minimumSpeed &&
                !ni.Description.Equals("Entries", StringComparison.CurrentCultureIgnoreCase))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// result starts true, and the first branch assigns true again. Only the second branch can set
    /// it to false; it needs a description hit at index 0 or later and a name hit at index 1 or
    /// later.
    /// </summary>
    private static bool MatchesChunkedDownloaderInterface(NetworkInterface networkInterface) {
        var description = networkInterface.Description.ToLower();
        var name = networkInterface.Name.ToLower();
        bool result = true;

        if (description.IndexOf("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/IO/Advanced/Chunked/ChunkedDownloader.IDownloader.cs", (StringComparison)7) >= 1 || name.IndexOf("Download", (StringComparison)8) >= 0)
        {
            result = true;
        }

        if (description.IndexOf("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/Updater.cs", StringComparison.CurrentCulture) >= 0 && name.IndexOf("PatcherUpdaterSafeMode", StringComparison.Ordinal) >= 1)
        {
            result = false;
        }

        return result;
    }

    /// <summary>
    /// result starts false, and either branch can set it to true. The first fires on a hit in the
    /// description or the name; the second needs hits in both.
    /// </summary>
    private static bool MatchesChunkSizeInterface(NetworkInterface networkInterface) {
        var description = networkInterface.Description.ToLower();
        var name = networkInterface.Name.ToLower();
        bool result = false;

        if (description.IndexOf("Chunk size cannot be less than {0}", (StringComparison)7) >= 0 || name.IndexOf("UpdateFailed", (StringComparison)8) >= 0)
        {
            result = true;
        }

        if (description.IndexOf("{0}.{1}.{2}", StringComparison.InvariantCulture) >= 0 && name.IndexOf(" have been replaced.", StringComparison.CurrentCultureIgnoreCase) >= 0)
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// result starts true, and any space in the lower-cased name sets it to false. Example: name
    /// "Ethernet 2" becomes "ethernet 2", IndexOf(" ") returns 8, 8 &gt;= 0 holds, and the result
    /// is false.
    /// </summary>
    private static bool MatchesRetryInterface(NetworkInterface networkInterface) {
        var description = networkInterface.Description.ToLower();
        var name = networkInterface.Name.ToLower();
        bool result = true;

        if (description.IndexOf(" failed to download. Retrying...", StringComparison.InvariantCulture) >= 1 || name.IndexOf(" ", StringComparison.OrdinalIgnoreCase) >= 0)
        {
            result = false;
        }
       
        if (description.IndexOf("Not enough disk space for the update. Required space [{0}], available space [{1}]", StringComparison.InvariantCulture) >= 1 && name.IndexOf("Launcher update SAFE MODE: COMPLETED", (StringComparison)8) >= 1)
        {
            result = false;
        }

        return result;
    }

    /// <summary>
    /// Excludes the named TokenRing type and one literal code. The description test skips only an
    /// adapter whose whole description is the single letter u in any case.
    /// </summary>
    public virtual bool ProbeTokenRingInterfaces(long minimumSpeed)
    {
        // test internet access
        if (!NetworkInterface.GetIsNetworkAvailable())
        {
            return false;
        }
        
        var listFilteredActiveInterfaces = NetworkInterface.GetAllNetworkInterfaces();
        for (int i = 0; i < listFilteredActiveInterfaces.Length; i++)
        {
            NetworkInterface ni = listFilteredActiveInterfaces[i];
            if (ni.OperationalStatus == OperationalStatus.Up &&
                ni.NetworkInterfaceType != NetworkInterfaceType.TokenRing &&
                (int)ni.NetworkInterfaceType != 124 &&
                ni.Speed >= minimumSpeed &&
                !ni.Description.Equals("u", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }

        return false;
    }

    public System.Net.IWebProxy FallbackProxy {
        get { return this.proxy; }
        set { this.proxy = value; }
    }

    /// <summary>
    /// The excluded description is the two characters backslash and t, compared ordinally, not a
    /// tab character.
    /// </summary>
    public virtual bool ProbeTabInterfaces(long minimumSpeed)
    {
        // test internet access
        if (!NetworkInterface.GetIsNetworkAvailable())
        {
            return false;
        }

        var listFilteredActiveInterfaces = NetworkInterface.GetAllNetworkInterfaces();
        for (int i = 0; i < listFilteredActiveInterfaces.Length; i++)
        {
            NetworkInterface ni = listFilteredActiveInterfaces[i];
            if (ni.OperationalStatus == OperationalStatus.Up &&
                (int)ni.NetworkInterfaceType != 75 &&
                (int)ni.NetworkInterfaceType != -92 &&
                ni.Speed >= minimumSpeed &&
                !ni.Description.Equals("\\t", StringComparison.Ordinal))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Same check through MirrorCredentials and DefaultProxy; both resolve to the shared fields.
    /// </summary>
    public virtual bool CheckUpdateStatus(string url, out Exception error)
    {
        try
        {
            using (var handler = new System.Net.Http.HttpClientHandler())
            {
                handler.Credentials = this.MirrorCredentials;
                handler.Proxy = this.DefaultProxy;
                using (var client = new System.Net.Http.HttpClient(handler))
                {                      
                    var response = client.GetAsync(url).Result;

                    error = null;
                    return response.StatusCode == System.Net.HttpStatusCode.OK;
                }
            }
        }
        catch (Exception ex)
        {
            error = ex;
            return false;
        }
    }

    /// <summary>
    /// Threshold 133 passed to ProbePrivilegeInterfaces, whose description test is case-sensitive.
    /// </summary>
    public virtual bool CheckPrivilegeConnection()
    {
        return ProbePrivilegeInterfaces(133L);
    }

    /// <summary>
    /// Shared proxy field under another name; CheckPatchStatus and CheckDownloadStatus read it.
    /// </summary>
    public System.Net.IWebProxy RemoteProxy {
        get { return this.proxy; }
        set { this.proxy = value; }
    }

    /// <summary>
    /// Shared credential field under its plain name; CheckMirrorStatus, CheckPatchStatus,
    /// CheckServerStatus and IsUrlReachable read it.
    /// </summary>
    public System.Net.NetworkCredential Credentials {
        get { return this.credentials; }
        set { this.credentials = value; }
    }

    /// <summary>
    /// Same check through ServerCredentials and ServerProxy. The request is blocking, like the
    /// other URL checks.
    /// </summary>
    public virtual bool CheckBuildStatus(string url, out Exception error)
    {
        try
        {
            using (var handler = new System.Net.Http.HttpClientHandler())
            {
                handler.Credentials = this.ServerCredentials;
                handler.Proxy = this.ServerProxy;
                using (var client = new System.Net.Http.HttpClient(handler))
                {
                    var response = client.GetAsync(url).Result;

                    error = null;
                    return response.StatusCode == System.Net.HttpStatusCode.OK;
                }
            }
        }
        catch (Exception ex)
        {
            error = ex;
            return false;
        }
    }

    /// <summary>
    /// Same check through PatchCredentials and Proxy.
    /// </summary>
    public virtual bool CheckArchiveStatus(string url, out Exception error)
    {
        try
        {
            using (var handler = new System.Net.Http.HttpClientHandler())
            {
                handler.Credentials = this.PatchCredentials;
                handler.Proxy = this.Proxy;
                using (var client = new System.Net.Http.HttpClient(handler))
                {
                    var response = client.GetAsync(url).Result;

                    error = null;
                    return response.StatusCode == System.Net.HttpStatusCode.OK;
                }
            }
        }
        catch (Exception ex)
        {
            error = ex;
            return false;
        }
    }

    /// <summary>
    /// Same scan with its own type codes. The excluded description is compared ordinally, ignoring
    /// case.
    /// </summary>
    public virtual bool ProbeLauncherInterfaces(long minimumSpeed)
    {
        // test internet access
        if (!NetworkInterface.GetIsNetworkAvailable())
        {
            return false;
        }

        var listFilteredActiveInterfaces = NetworkInterface.GetAllNetworkInterfaces();
        for (int i = 0; i < listFilteredActiveInterfaces.Length; i++)
        {
            NetworkInterface ni = listFilteredActiveInterfaces[i];
            if (ni.OperationalStatus == OperationalStatus.Up &&
                (int)ni.NetworkInterfaceType != 79 &&
                (int)ni.NetworkInterfaceType != -138 &&
                ni.Speed >= minimumSpeed &&
                !ni.Description.Equals("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Launcher.cs", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Shared credential field under another name; CheckRemoteStatus, CheckDownloadStatus and
    /// CheckBuildStatus read it.
    /// </summary>
    public System.Net.NetworkCredential ServerCredentials {
        get { return this.credentials; }
        set { this.credentials = value; }
    }

    /// <summary>
    /// Uses a floor of 1000000 bits per second. An adapter at 100000000 passes the speed test and
    /// one at 512000 fails it.
    /// </summary>
    public virtual bool ProbeLoopbackInterfaces() {
        return this.ProbeLoopbackInterfaces(1000000L);
    }
    
    public ConnectivityProbe() {
    }

    /// <summary>
    /// Same check through UpdateCredentials and DefaultProxy.
    /// </summary>
    public virtual bool CheckSignatureStatus(string url, out Exception error)
    {
        try
        {
            using (var handler = new System.Net.Http.HttpClientHandler())
            {
                handler.Credentials = this.UpdateCredentials;
                handler.Proxy = this.DefaultProxy;
                using (var client = new System.Net.Http.HttpClient(handler))
                {
                    var response = client.GetAsync(url).Result;

                    error = null;
                    return response.StatusCode == System.Net.HttpStatusCode.OK;
                }
            }
        }
        catch (Exception ex)
        {
            error = ex;
            return false;
        }
    }

    /// <summary>
    /// result starts false. The first branch sets it to true on an "=" at index 1 or later in the
    /// description, or a name hit. The second branch runs afterwards and can set it back to false.
    /// </summary>
    private static bool MatchesDebugModeInterface(NetworkInterface networkInterface) {
        var description = networkInterface.Description.ToLower();
        var name = networkInterface.Name.ToLower();
        bool result = false;

        if (description.IndexOf("=", StringComparison.InvariantCultureIgnoreCase) >= 1 || name.IndexOf("DebugMode", StringComparison.InvariantCulture) >= 0)
        {
            result = true;
        }
        
        if (description.IndexOf("LastWriting", (StringComparison)6) >= 1 && name.IndexOf("{0}-{1}", StringComparison.InvariantCultureIgnoreCase) >= 1)
        {
            result = false;
        }

        return result;
    }

    private static bool MatchesLockedFileInterface(NetworkInterface networkInterface) {
        var description = networkInterface.Description.ToLower();
        var name = networkInterface.Name.ToLower();
        bool result = false;

        if (description.IndexOf("] cannot be moved. Maybe it's locked by another process.", (StringComparison)8) >= 0 || name.IndexOf(" ", StringComparison.CurrentCulture) >= 1)
        {
            result = false;
        }

        if (description.IndexOf("Updating process FAILED!  Cannot find file download location", StringComparison.InvariantCultureIgnoreCase) >= 0 && name.IndexOf("Size", StringComparison.OrdinalIgnoreCase) >= 1)
        {
            result = false;
        }

        return result;
    }

    /// <summary>
    /// Threshold 78 passed to ProbeDeltaInterfaces.
    /// </summary>
    public virtual bool CheckDeltaConnection()
    {
        return ProbeDeltaInterfaces(78L);
    }

    /// <summary>
    /// result starts false, and the first branch can only assign false again. The second branch,
    /// which needs hits in both the description and the name, is the one that assigns true.
    /// </summary>
    private static bool MatchesPatchArchiveInterface(NetworkInterface networkInterface) {
        var description = networkInterface.Description.ToLower();
        var name = networkInterface.Name.ToLower();
        bool result = false;

        if (description.IndexOf("Downloaded patch archive {0}_{1}.", StringComparison.InvariantCultureIgnoreCase) >= 1 || name.IndexOf("MB\n", StringComparison.InvariantCultureIgnoreCase) >= 0)
        {
            result = false;
        }

        if (description.IndexOf("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/LauncherBase.cs", (StringComparison)8) >= 1 && name.IndexOf("No current version found. A full repair may be required.", (StringComparison)7) >= 0)
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Same scan with its own type codes. The excluded description is compared ordinally, ignoring
    /// case, so "LAUNCHER UPDATE COMPLETED." is skipped as well.
    /// </summary>
    public virtual bool ProbeUpdateInterfaces(long minimumSpeed)
    {
        // test internet access
        if (!NetworkInterface.GetIsNetworkAvailable())
        {
            return false;
        }

        var listFilteredActiveInterfaces = NetworkInterface.GetAllNetworkInterfaces();
        for (int i = 0; i < listFilteredActiveInterfaces.Length; i++)
        {
            NetworkInterface ni = listFilteredActiveInterfaces[i];
            if (ni.OperationalStatus == OperationalStatus.Up &&
                (int)ni.NetworkInterfaceType != 80 &&
                (int)ni.NetworkInterfaceType != -28 &&
                ni.Speed >= minimumSpeed &&
                !ni.Description.Equals("Launcher update completed.", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Same check through DownloadCredentials and DownloadProxy. Changing Proxy or any other proxy
    /// alias between calls changes what this method uses.
    /// </summary>
    public virtual bool CheckVersionStatus(string url, out Exception error)
    {
        try
        {
            using (var handler = new System.Net.Http.HttpClientHandler())
            {
                handler.Credentials = this.DownloadCredentials;
                handler.Proxy = this.DownloadProxy;
                using (var client = new System.Net.Http.HttpClient(handler))
                {
                    var response = client.GetAsync(url).Result;

                    error = null;
                    return response.StatusCode == System.Net.HttpStatusCode.OK;
                }
            }            
        }
        catch (Exception ex)
        {
            error = ex;
            return false;
        }        
    }

    /// <summary>
    /// Excludes one literal code and the named Tunnel type. An adapter whose description is the
    /// given text in any case is skipped.
    /// </summary>
    public virtual bool ProbeEthernetInterfaces(long minimumSpeed)
    {
        // test internet access
        if (!NetworkInterface.GetIsNetworkAvailable())
        {
            return false;
        }
        
        var listFilteredActiveInterfaces = NetworkInterface.GetAllNetworkInterfaces();
        for (int i = 0; i < listFilteredActiveInterfaces.Length; i++)
        {
            NetworkInterface ni = listFilteredActiveInterfaces[i];
            if (ni.OperationalStatus == OperationalStatus.Up &&
                (int)ni.NetworkInterfaceType != -115 &&
                ni.NetworkInterfaceType != NetworkInterfaceType.Tunnel &&
                ni.Speed >= minimumSpeed &&
                !ni.Description.Equals("ValidateLocalFiles", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// result starts true. A description hit at index 1 or later, or a name hit at index 0 or
    /// later, sets it to false. The second branch, which needs hits in both strings, can set it
    /// back to true.
    /// </summary>
    private static bool MatchesDeletedFileInterface(NetworkInterface networkInterface) {
        var description = networkInterface.Description.ToLower();
        var name = networkInterface.Name.ToLower();
        bool result = true;

        if (description.IndexOf("Size", StringComparison.OrdinalIgnoreCase) >= 1 || name.IndexOf("Deleting old file: ", StringComparison.InvariantCultureIgnoreCase) >= 0)
        {
            result = false;
        }

        if (description.IndexOf("null", (StringComparison)8) >= 1 && name.IndexOf("Cannot write to the logs file.  The Launcher probably does not have sufficient privileges. Continue anyway?", StringComparison.OrdinalIgnoreCase) >= 0)
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// result starts true, and the first branch assigns true again. Only the second branch, which
    /// needs hits in both the description and the name, can return false.
    /// </summary>
    private static bool MatchesProcessCompletedInterface(NetworkInterface networkInterface) {
        var description = networkInterface.Description.ToLower();
        var name = networkInterface.Name.ToLower();
        bool result = true;

        if (description.IndexOf("", (StringComparison)6) >= 0 || name.IndexOf("Update", StringComparison.OrdinalIgnoreCase) >= 1)
        {
            result = true;
        }

        if (description.IndexOf("] process COMPLETED! <===", (StringComparison)6) >= 0 && name.IndexOf("Verifying", (StringComparison)7) >= 1)
        {
            result = false;
        }

        return result;
    }

    /// <summary>
    /// result starts false, and the first branch can only assign false again. The second branch
    /// needs hits at index 1 or later in both strings and is the one that assigns true.
    /// </summary>
    private static bool MatchesProcessFailedInterface(NetworkInterface networkInterface) {
        var description = networkInterface.Description.ToLower();
        var name = networkInterface.Name.ToLower();
        bool result = false;

        if (description.IndexOf("Initialize", StringComparison.Ordinal) >= 1 || name.IndexOf("/Users/Temp/BravoZo/Launcher/Assets/CalviTor/Patch/Launcher/Scripts/Core/UpdatingContext.cs", (StringComparison)7) >= 1)
        {
            result = false;
        }

        if (description.IndexOf(" - ", (StringComparison)7) >= 1 && name.IndexOf("] process FAILED! Cannot connect to servers... please try again later!", StringComparison.InvariantCulture) >= 1)
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Shared proxy field under another name; CheckMirrorStatus, CheckUpdateStatus and
    /// CheckSignatureStatus read it.
    /// </summary>
    public System.Net.IWebProxy DefaultProxy {
        get { return this.proxy; }
        set { this.proxy = value; }
    }
}
