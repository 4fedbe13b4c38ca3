// Stand-in for the Xam.Plugins.Settings package (not served by any registry): the app's settings,
// kept as JSON in a file of the host's data folder, so a restart finds them.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue, string fileName = null);
        bool AddOrUpdateValue(string key, string value, string fileName = null);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        static string _folder = "obmevo-data";
        static ISettings _current;

        /// <summary>
        /// The host's data folder, where settings.json lies.
        /// </summary>
        public static string Folder
        {
            get { return _folder; }
            set { _folder = value; _current = null; }
        }

        public static ISettings Current => _current ?? (_current = new FileSettings(Path.Combine(Folder, "settings.json")));
    }

    class FileSettings : ISettings
    {
        readonly string _path;
        readonly Dictionary<string, string> _values;

        public FileSettings(string path)
        {
            _path = path;
            _values = File.Exists(path)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path))
                : new Dictionary<string, string>();
        }

        public string GetValueOrDefault(string key, string defaultValue, string fileName = null)
        {
            return _values.TryGetValue(key, out var value) ? value : defaultValue;
        }

        public bool AddOrUpdateValue(string key, string value, string fileName = null)
        {
            _values[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path)));
            File.WriteAllText(_path, JsonConvert.SerializeObject(_values, Formatting.Indented));
            return true;
        }
    }
}
