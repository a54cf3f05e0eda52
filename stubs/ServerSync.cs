// Replacement for ServerSync, the library that sends a mod's synced config entries from the game server to its
// clients. No game server here: ConfigSync keeps its entries and lock entry, and nothing is sent or received.
using System.Collections.Generic;
using BepInEx.Configuration;

namespace ServerSync;

public class ConfigSync
{
    public readonly string Name;
    public string DisplayName, CurrentVersion, MinimumRequiredVersion;
    public bool ModRequired;
    public readonly List<ConfigEntryBase> ConfigEntries = new();
    public ConfigEntryBase LockingConfigEntry;

    public ConfigSync(string name) { Name = name; }

    public SyncedConfigEntry<T> AddConfigEntry<T>(ConfigEntry<T> configEntry)
    {
        ConfigEntries.Add(configEntry);
        return new SyncedConfigEntry<T> { SourceConfig = configEntry };
    }

    public void AddLockingConfigEntry<T>(ConfigEntry<T> lockingConfig) => LockingConfigEntry = lockingConfig;
}

public class SyncedConfigEntry<T>
{
    public ConfigEntry<T> SourceConfig;
    public bool SynchronizedConfig = true;
}
