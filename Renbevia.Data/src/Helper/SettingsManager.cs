using System.Globalization;
using System.Text.Json;

namespace Renbevia.Data
{
    /// <summary>
    /// Application settings as key/value strings in settings.json in the application data folder
    /// (the user's ApplicationData folder, e.g. $XDG_CONFIG_HOME or ~/.config on Linux, + "Renbevia").
    /// </summary>
    public static class SettingsManager
    {
        public static string GetApplicationDataFolder() =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.DoNotVerify), "Renbevia");

        private static string SettingsFile => Path.Combine(GetApplicationDataFolder(), "settings.json");

        private static Dictionary<string, string> Read() => File.Exists(SettingsFile)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(SettingsFile)) : new();

        /// <summary>The stored value converted to T, or defaultValue when the key was never set.</summary>
        public static T GetSetting<T>(string key, T defaultValue) => Read().TryGetValue(key, out var value)
            ? (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture) : defaultValue;

        public static void SetSetting(string key, string value)
        {
            var settings = Read();
            settings[key] = value;
            Directory.CreateDirectory(GetApplicationDataFolder());
            File.WriteAllText(SettingsFile, JsonSerializer.Serialize(settings));
        }
    }
}
