using System;
using System.Collections.Generic;
using Launcher.Core;

/// <summary>
/// What the launcher scripts read from the context: its texts, the update steps and their runner,
/// the settings overrides and the updater definition read from the remote, and the dirty state.
/// </summary>
public abstract partial class UpdatingContextBase
{
    private readonly List<Action> _settingsOverrides = new List<Action>();
    private readonly List<string> _dirtyReasons = new List<string>();
    private readonly List<object> _dirtyData = new List<object>();

    public Localization Localization { get; } = new Localization();
    public UpdateRunner Runner { get; } = new UpdateRunner();
    public UpdaterDefinition UpdaterDefinition { get; private set; }

    /// <summary>
    /// Registers an override of type T that Initialize reads from the remote and hands, with the
    /// settings, to overrideSettings.
    /// </summary>
    public void OverrideSettings<T>(Action<LauncherSettings, T> overrideSettings) where T : IJsonSerializable
    {
        _settingsOverrides.Add(() => overrideSettings(Settings, Downloader.Download<T>(GetRemoteEntry("settings.json"), null)));
    }

    public void RegisterUpdateStep(IUpdateStep step)
    {
        Runner.Register(step);
    }

    /// <summary>
    /// Reads the remote data: the settings overrides, which the remote may lack, then the updater
    /// definition.
    /// </summary>
    public void Initialize()
    {
        Logger.Info("Update context initializing...");
        foreach (Action overrideSettings in _settingsOverrides)
        {
            try
            {
                overrideSettings();
            }
            catch (Exception e)
            {
                Logger.Warning("No settings override found on remote server: " + e.Message);
            }
        }
        UpdaterDefinition = Downloader.Download<UpdaterDefinition>(GetRemoteEntry("index.json"), null);
        Logger.Info("Update context completed initialization.");
    }

    /// <summary>
    /// Marks the launcher as needing a restart: the reason names a replaced file it holds, the
    /// data tells the restart what to run, e.g. an UpdaterSafeModeDefinition. Either may be null.
    /// </summary>
    public void SetDirty(string reason, object data)
    {
        if (reason != null)
        {
            _dirtyReasons.Add(reason);
        }
        if (data != null)
        {
            _dirtyData.Add(data);
        }
    }

    public bool IsDirty(out List<string> reasons, out List<object> data)
    {
        reasons = _dirtyReasons;
        data = _dirtyData;
        return reasons.Count > 0 || data.Count > 0;
    }

    private DownloadedBuildDefinitionEntry GetRemoteEntry(string fileName)
    {
        return new DownloadedBuildDefinitionEntry(Settings.GetRemoteUpdaterUrl(fileName), null, null, null, null);
    }
}
