using System.IO;
using BepInEx;
using BepInEx.Configuration;
using HarmonyLib;
using ServerSync;
using TameableNeck.Utils;
using UnityEngine;

namespace TameableNeck;

[BepInPlugin(modGUID, modName, modVersion)]
public class Plugin : BaseUnityPlugin
{
    #region General Variables

    // Global variables
    private const string modGUID = "seltetor.TameableNeck";
    public const string modName = "TameableNeck";
    public const string modAuthor = "seltetor";
    public const string modVersion = "1.0.6";
    public const string modLink = "https://valheim.thunderstore.io/package/seltetor/TameableNeck/";

    // Configuration file
    private static string configFileName = $"{modGUID}.cfg";
    /// <summary>
    /// Used only to check that the file exists before reloading; it must match the folder and name
    /// the watcher filters on.
    /// </summary>
    private static string configFileFullPath = BepInEx.Paths.ConfigPath + System.IO.Path.DirectorySeparatorChar + configFileName;

    // Bring the mod token to logger
    public static readonly BepInEx.Logging.ManualLogSource TNLogger = BepInEx.Logging.Logger.CreateLogSource(modName);

    // Mod Harmony
    private static readonly Harmony _harmony = new(modGUID);

    /// <summary>
    /// Minimum and current version are equal, so a client must run this exact version, and
    /// ModRequired makes the mod mandatory on both sides.
    /// </summary>
    private static readonly ConfigSync _configSync = new(modGUID) { DisplayName = modName, CurrentVersion = modVersion, MinimumRequiredVersion = modVersion, ModRequired = true };
    #endregion

    #region Config entries variables

    // General section
    private static ConfigEntry<Utils.Toggle> _serverConfigLocked = null!;

    // Items section
    public static ConfigEntry<float> _boiledFood,
                                      _boiledFoodStamina,
                                      _boiledFoodEitr,
                                      _boiledFoodBurnTime,
                                      _boiledFoodRegen;
    #endregion

    #region Mods Specific Variables
    ///  PrefabSetup
    
    // Get the source Prefab with the desired VFXs
    public static GameObject _sourcePrefab;
    
    // Get the neck Prefab
    public static GameObject _neckPrefab;

    // Get the humanoid item
    public static ItemDrop _foodItem;

    // Invoker
    public static System.Action _onZNetSceneAwake;
    #endregion

    #region ConfigEntryCreation
    /// <summary>
    /// Binds an entry, marks its description as synced or local, and registers it with ServerSync,
    /// e.g. "Health regen. [Synced with Server]".
    /// </summary>
    ConfigEntry<T> config<T>(string group, string name, T value, ConfigDescription description, bool synchronizedSetting = true)
    {
        ConfigDescription extendedDescription =
            new(
                description.Description +
                (synchronizedSetting ? " [Synced with Server]" : " [Not Synced with Server]"),
                description.AcceptableValues, description.Tags);
        ConfigEntry<T> configEntry = Config.Bind(group, name, value, extendedDescription);

        SyncedConfigEntry<T> syncedConfigEntry = _configSync.AddConfigEntry(configEntry);
        // When false, the entry keeps its local value even while connected to a server.
        syncedConfigEntry.SynchronizedConfig = synchronizedSetting;

        return configEntry;
    }
    #endregion

    #region Auto Config Reload
    // Kept by the plugin: a watcher that only a local holds is garbage collected and stops reloading
    FileSystemWatcher fileSystemWatcher;

    // Watch for file changes for auto reload
    void ConfigWatcher()
    {
        // Watches only this mod's config file inside the BepInEx config folder.
        fileSystemWatcher = new FileSystemWatcher(BepInEx.Paths.ConfigPath, configFileName);
        fileSystemWatcher.Changed += new FileSystemEventHandler(OnConfigChanged);
        fileSystemWatcher.Created += new FileSystemEventHandler(OnConfigChanged);
        fileSystemWatcher.Renamed += new RenamedEventHandler(OnConfigChanged);
        fileSystemWatcher.IncludeSubdirectories = true;
        // Raises events on the main thread, because Config.Reload fires SettingChanged handlers
        // that write to game item data.
        fileSystemWatcher.SynchronizingObject = ThreadingHelper.SynchronizingObject;
        fileSystemWatcher.EnableRaisingEvents = true;
    }

    // Trigger file changes
    void OnConfigChanged(object sender, FileSystemEventArgs e)
    {
        // Editors that save through a rename can leave the file briefly missing, so skip the
        // reload until it exists.
        if (!File.Exists(configFileFullPath)) return;
        // A malformed file must not throw out of the watcher callback; the error is only logged.
        try
        {
            Logging.LogDebug("OnConfigChanged called..");
            Config.Reload();
        }
        catch
        {
            Logging.LogError($"There was an issue loading your {configFileName}");
            Logging.LogError("Please check your config entries for spelling and format!");
        }
    }
    #endregion

    // Awake is called when the script instance is being loaded.
    public void Awake()
    {
        // Load the translation/localization file
        LocalizationManager.Localizer.Load(); 

        #region Config Entries

        // General section
        _serverConfigLocked = this.config("1- ServerSync", "Lock Configuration", Toggle.On, new ConfigDescription("If On, the configuration is locked and can be changed by server admins only."));
        // While On, only server admins can change the synced values.
        _configSync.AddLockingConfigEntry(_serverConfigLocked);
        #endregion

        #region Config Entries Prebuild
        // Prebuild common tokens, the section name stays the same in every language
        string grouptoken = "Boiled Neck Egg";
        #endregion

        #region Config Entries Build

        // Items section
        _boiledFood = config(grouptoken, "Food", 35f, new ConfigDescription("Health amount added to max health."));
        _boiledFoodStamina = config(grouptoken, "Food Stamina", 16f, new ConfigDescription("Stamina amount added to max stamina."));
        _boiledFoodEitr = config(grouptoken, "Food Eitr", 32f, new ConfigDescription("Eitr amount added to max eitr."));
        _boiledFoodBurnTime = config(grouptoken, "Food Burn Time", 1800f, new ConfigDescription("Food duration."));
        _boiledFoodRegen = config(grouptoken, "Food Regen", 2f, new ConfigDescription("Health regen."));
        #endregion

        #region Functions That Need Run On Awake
        // The config entries are bound above, before this runs.
        Functions.PrefabSetup.Init(); // In order to run as early as possible, enumerators are not suitable for Init()
        #endregion

        #region Load Harmony Patches
        // Equivalent of Harmony.CreateAndPatchAll in the BaseUnityPlugin
        _harmony.PatchAll(System.Reflection.Assembly.GetExecutingAssembly());
        #endregion

        #region Config File Watcher for auto reload
        // Equivalent of SetupWatcher in the BaseUnityPlugin
        ConfigWatcher();
        #endregion

        // Deferred until the scene-awake invoker fires; NeckSetup returns early once the prefab
        // has a Tameable, so later invocations change nothing.
        _onZNetSceneAwake += Functions.NeckSetup.Init;
    }

    // OnDestroy is called when a script is destroyed.
    private void OnDestroy()
    {
        // Until further tests where this is called, here's the saved config just in case
        Config.Save();
    }
}
