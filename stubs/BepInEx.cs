// Stand-in for BepInEx, the mod loader that Valheim runs (BepInEx, BepInEx.Configuration, BepInEx.Logging):
// the plugin attribute and base class, the config file that really writes and reads the cfg, and console logging.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
    /// <summary>
    /// Paths.ConfigPath below is a settable field in this stub; in BepInEx it is a property that
    /// the loader sets from its own install folder.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID, Name, Version;

        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
            this.Version = Version;
        }
    }

    public static class Paths
    {
        // Set by the host before it loads a plugin.
        public static string ConfigPath;
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        public ConfigFile Config { get; }

        protected ManualLogSource Logger { get; }

        protected BaseUnityPlugin()
        {
            var info = (BepInPlugin)Attribute.GetCustomAttribute(GetType(), typeof(BepInPlugin));
            Config = new ConfigFile(Path.Combine(Paths.ConfigPath, info.GUID + ".cfg"));
            Logger = Logging.Logger.CreateLogSource(info.Name);
        }
    }

    // Runs each call at once, on the caller's thread.
    public class ThreadingHelper : ISynchronizeInvoke
    {
        /// <summary>
        /// This stub runs every call at once on the caller's thread and never reports
        /// InvokeRequired, unlike BepInEx, which queues the call onto Unity's main thread.
        /// </summary>
        public static ISynchronizeInvoke SynchronizingObject { get; } = new ThreadingHelper();

        public bool InvokeRequired => false;

        public IAsyncResult BeginInvoke(Delegate method, object[] args) => Task.FromResult(Invoke(method, args));

        public object EndInvoke(IAsyncResult result) => ((Task<object>)result).Result;

        public object Invoke(Delegate method, object[] args) => method.DynamicInvoke(args);
    }
}

namespace BepInEx.Configuration
{
    public abstract class AcceptableValueBase { }

    public class ConfigDescription
    {
        public string Description { get; }
        public AcceptableValueBase AcceptableValues { get; }
        public object[] Tags { get; }

        public ConfigDescription(string description, AcceptableValueBase acceptableValues = null, params object[] tags)
        {
            Description = description;
            AcceptableValues = acceptableValues;
            Tags = tags;
        }
    }

    public abstract class ConfigEntryBase
    {
        public string Section, Key;
        public ConfigDescription Description;

        public abstract string GetSerializedValue();
        public abstract void SetSerializedValue(string value);
    }

    public sealed class ConfigEntry<T> : ConfigEntryBase
    {
        private T _value;

        public event EventHandler SettingChanged;

        public T Value
        {
            get => _value;
            // This stub neither clamps the value to AcceptableValues nor saves the file after a
            // change, unlike BepInEx, which does both by default.
            set
            {
                if (Equals(_value, value)) return;
                _value = value;
                SettingChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public override string GetSerializedValue() => Convert.ToString(_value, CultureInfo.InvariantCulture);

        public override void SetSerializedValue(string value) =>
            Value = (T)(typeof(T).IsEnum ? Enum.Parse(typeof(T), value) : Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture));
    }

    public class ConfigFile
    {
        private static readonly ManualLogSource _log = Logging.Logger.CreateLogSource("BepInEx");
        private readonly string _path;
        private readonly List<ConfigEntryBase> _entries = new();
        private readonly Dictionary<string, string> _fileValues = new();

        public ConfigFile(string configPath)
        {
            _path = configPath;
            if (File.Exists(_path)) Read();
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription configDescription)
        {
            // Binding the same section and key twice adds a second entry in this stub, whereas
            // BepInEx returns the entry that already exists.
            var entry = new ConfigEntry<T> { Section = section, Key = key, Description = configDescription, Value = defaultValue };
            _entries.Add(entry);
            Apply(entry);
            Save();
            return entry;
        }

        public void Reload()
        {
            Read();
            foreach (ConfigEntryBase entry in _entries) Apply(entry);
        }

        /// <summary>
        /// This stub writes only the entries bound in this session. BepInEx also writes back values
        /// read from the file that no entry claims, and comments on each entry's type and default.
        /// </summary>
        public void Save()
        {
            var text = new StringBuilder();
            foreach (IGrouping<string, ConfigEntryBase> section in _entries.GroupBy(entry => entry.Section))
            {
                text.AppendLine($"[{section.Key}]").AppendLine();
                foreach (ConfigEntryBase entry in section)
                    text.AppendLine($"## {entry.Description.Description}").AppendLine($"{entry.Key} = {entry.GetSerializedValue()}").AppendLine();
            }
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            File.WriteAllText(_path, text.ToString());
        }

        private void Read()
        {
            _fileValues.Clear();
            string section = "";
            foreach (string line in File.ReadAllLines(_path).Select(line => line.Trim()))
            {
                int equals = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]")) section = line.Substring(1, line.Length - 2);
                else if (!line.StartsWith("#") && equals > 0) _fileValues[section + "\n" + line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
            }
        }

        // A value that can't be read keeps the entry's old one.
        private void Apply(ConfigEntryBase entry)
        {
            if (!_fileValues.TryGetValue(entry.Section + "\n" + entry.Key, out string value)) return;
            try
            {
                entry.SetSerializedValue(value);
            }
            catch (Exception e)
            {
                _log.LogWarning($"Config value of setting \"{entry.Section}.{entry.Key}\" could not be parsed and will be ignored. Reason: {e.Message}; Value: {value}");
            }
        }
    }
}

namespace BepInEx.Logging
{
    public static class Logger
    {
        public static ManualLogSource CreateLogSource(string sourceName) => new(sourceName);
    }

    public class ManualLogSource
    {
        public string SourceName { get; }

        public ManualLogSource(string sourceName) { SourceName = sourceName; }

        /// <summary>
        /// This stub writes to the console only, unlike BepInEx, which passes each message to its
        /// registered log listeners.
        /// </summary>
        private void Log(string level, object data) => Console.WriteLine($"[{level}: {SourceName}] {data}");

        public void LogDebug(object data) => Log("Debug", data);
        public void LogInfo(object data) => Log("Info", data);
        public void LogWarning(object data) => Log("Warning", data);
        public void LogError(object data) => Log("Error", data);
    }
}
