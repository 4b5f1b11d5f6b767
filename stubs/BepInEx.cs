// Stand-in for the BepInEx mod loader: the plug-in attribute, and the base class with the plug-in's
// logger and config file, BepInEx/config/<GUID>.cfg under the game's folder.
using System.Globalization;
using System.Reflection;
using BepInEx.Configuration;
using UnityEngine;

namespace BepInEx
{
    public class BepInPlugin : Attribute
    {
        public readonly string GUID, Name;

        /// <summary>
        /// The version is ignored here, while BepInEx keeps it on the attribute.
        /// </summary>
        public BepInPlugin(string GUID, string Name, string Version) => (this.GUID, this.Name) = (GUID, Name);
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            BepInPlugin info = GetType().GetCustomAttribute<BepInPlugin>();
            Config = new ConfigFile(Path.Combine("BepInEx", "config", info.GUID + ".cfg"));
            Logger = new ManualLogSource(info.Name);
        }

        public ConfigFile Config { get; }
        protected ManualLogSource Logger { get; }
    }

    public class ManualLogSource
    {
        private readonly string sourceName;

        public ManualLogSource(string sourceName) => this.sourceName = sourceName;

        public void LogInfo(object data) => Console.WriteLine($"[Info   :{sourceName}] {data}");
    }
}

namespace BepInEx.Configuration
{
    /// <summary>
    /// Unlike BepInEx, this stub only reads the file: Bind never writes the default or the
    /// description back, and the path is taken relative to the working directory.
    /// </summary>
    public class ConfigFile
    {
        private readonly Dictionary<(string, string), string> values = new Dictionary<(string, string), string>();

        // Takes `key = value` under `[section]`.
        public ConfigFile(string path)
        {
            string section = null;
            foreach (string line in File.Exists(path) ? File.ReadAllLines(path) : [])
            {
                string text = line.Trim();
                if (text.StartsWith('[') && text.EndsWith(']'))
                {
                    section = text[1..^1];
                }
                else if (text.Split('=', 2) is [string key, string value])
                {
                    values[(section, key.Trim())] = value.Trim();
                }
            }
        }

        // The default stays where the file or the key is absent.
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description) =>
            new ConfigEntry<T>
            {
                Value = values.TryGetValue((section, key), out string value)
                    ? (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture)
                    : defaultValue
            };
    }

    public class ConfigEntry<T>
    {
        public T Value { get; set; }
    }
}
