/// <summary>
/// The texts the launcher shows, in plain English.
/// </summary>
public class Localization
{
    /// <summary>
    /// Public fields with English defaults, so each text can be replaced on an instance.
    /// </summary>
    public string InternetNotAvailable = "No internet connection is available. Please check your network and try again.";
    public string ServerNotAvailable = "The update server cannot be reached. Please try again later.";
    public string NotEnoughPrivileges = "The Launcher has not enough privileges to write into its folder.";
    public string UpdateProcessCompleted = "Updating process completed successfully!";
    public string UpdateProcessFailed = "Updating process failed!";
    public string UpdateRestartNeeded = "A restart is needed to complete the update. Restart the Launcher now?";
    /// <summary>
    /// This message and the next three hold a {0} placeholder for string.Format with one argument,
    /// e.g. Format(MissingFileMessage, "a.dll") gives "Missing file: a.dll".
    /// </summary>
    public string ValidFileMessage = "Valid file: {0}";
    public string InvalidHashMessage = "Invalid hash: {0}";
    public string MissingFileMessage = "Missing file: {0}";
    public string CorruptDeltaMessage = "Corrupt delta file: {0}";
}
