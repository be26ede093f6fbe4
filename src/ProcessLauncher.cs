using System.Diagnostics;
using System.IO;

public static class ProcessLauncher
{
    // macOS
    public static void LaunchMacApp(string path, string args)
    {
        CreateProcess("open", path, "-a \"" + path + "\" -n --args " + args).Start();
    }

    // LINUX
    public static void LaunchLinuxScript(string path)
    {
        CreateProcess("/bin/bash", path, "\"" + path + "\"").Start();
    }

    public static void RestartApplication(string path, string args, float delaySeconds)
    {
#if UNITY_STANDALONE_WIN && !UNITY_EDITOR
        RestartWindows(path, args, delaySeconds);
#endif
    }

    private static void RestartWindows(string path, string args, float delaySeconds)
    {
        string scriptPath = Path.Combine(Path.GetTempPath(), "launcher_restart.bat");
        string script =
            "@echo off\n" +
            $"timeout /t {delaySeconds} /nobreak > nul\n" +
            "start \"\" \"" + path + "\" " + args + "\n" +
            "del \"" + scriptPath + "\"\n";

        File.WriteAllText(scriptPath, script);

        var psi = new ProcessStartInfo(scriptPath)
        {
            UseShellExecute = true,
            CreateNoWindow = true
        };

        Process.Start(psi);
    }


    // windows
    private static Process CreateElevatedProcess(string path, string args)
    {
        return new Process() { StartInfo = { FileName = path, Arguments = args, UseShellExecute = false, Verb = "runas", WorkingDirectory = Path.GetDirectoryName(path), CreateNoWindow = false, } };
    }

    private static Process CreateProcess(string binpath, string path, string args)
    {
        return new Process() { StartInfo = { FileName = binpath, Arguments = args, UseShellExecute = false, WorkingDirectory = Path.GetDirectoryName(path), } };
    }
}
