// Stand-in for BepInEx, the game's plugin loader, which is not here: only the members that Plugin uses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using BepInEx.Configuration;
using BepInEx.Logging;

namespace BepInEx
{
    public class BepInPlugin : Attribute
    {
        public string GUID, Name;

        /// <summary>
        /// The version is dropped in this stub, while BepInEx keeps it as Version.
        /// </summary>
        public BepInPlugin(string guid, string name, string version) { GUID = guid; Name = name; }
    }

    public class BepInDependency : Attribute
    {
        /// <summary>
        /// The dependency GUID is ignored in this stub, while BepInEx stores it and checks it when
        /// loading plugins.
        /// </summary>
        public BepInDependency(string guid) { }
    }

    public class PluginInfo
    {
        public string Location;
    }

    public class BaseUnityPlugin
    {
        protected ManualLogSource Logger;
        protected ConfigFile Config;
        protected PluginInfo Info = new PluginInfo();

        protected BaseUnityPlugin()
        {
            BepInPlugin p = (BepInPlugin)Attribute.GetCustomAttribute(GetType(), typeof(BepInPlugin));
            Logger = new ManualLogSource(p.Name);
            Config = new ConfigFile(Path.Combine("BepInEx", "config", p.GUID + ".cfg"));
            Info.Location = GetType().Assembly.Location;
        }
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        private readonly string name;

        public ManualLogSource(string name) { this.name = name; }

        public void LogInfo(object data) { Console.WriteLine("[Info   :" + name + "] " + data); }
    }
}

namespace BepInEx.Configuration
{
    public class AcceptableValueRange<T>
    {
        /// <summary>
        /// Both bounds are dropped in this stub, so bound values are never clamped, unlike BepInEx,
        /// whose range keeps them and clamps entry values into it.
        /// </summary>
        public AcceptableValueRange(T minValue, T maxValue) { }
    }

    public class ConfigDescription
    {
        public string Description;
        public object AcceptableValues;

        public ConfigDescription(string description, object acceptableValues)
        { Description = description; AcceptableValues = acceptableValues; }
    }

    public class ConfigEntry<T>
    {
        public T Value;
    }

    public class ConfigFile
    {
        private readonly string path;
        private readonly Dictionary<string, string> read = new Dictionary<string, string>();
        private readonly Dictionary<string, string> written = new Dictionary<string, string>();

        public ConfigFile(string path)
        {
            this.path = path;
            if (!File.Exists(path)) return;
            string section = "";
            foreach (string line in File.ReadAllLines(path))
            {
                string t = line.Trim();
                int eq = t.IndexOf('=');
                if (t.StartsWith("[")) section = t.Trim('[', ']');
                else if (eq > 0 && !t.StartsWith("#"))
                    read[section + "|" + t.Substring(0, eq).Trim()] = t.Substring(eq + 1).Trim();
            }
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription configDescription)
        {
            ConfigEntry<T> e = new ConfigEntry<T>();
            string text, old;
            e.Value = read.TryGetValue(section + "|" + key, out text)
                ? (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture) : defaultValue;

            written.TryGetValue(section, out old);
            written[section] = old + "## " + configDescription.Description + "\n" + key + " = " + e.Value + "\n\n";
            string all = "";
            foreach (KeyValuePair<string, string> s in written) all += "[" + s.Key + "]\n" + s.Value;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, all);
            return e;
        }
    }
}
