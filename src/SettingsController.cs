using System;
using System.Collections.Generic;

/// <summary>
/// Player settings (sensitivity, auto aim...) by name, kept in PlayerSaveManager's settings file.
/// Each setting tells its subscribers when its value changes.
/// </summary>
public class SettingsController
{
    private static readonly SettingsController instance = new SettingsController();

    public static SettingsController Instance => instance;

    private readonly Dictionary<string, object> settings = new Dictionary<string, object>();

    /// <summary>
    /// The setting stored under key; a setting never stored reads as defaultValue.
    /// </summary>
    public Setting<T> GetSetting<T>(string key, T defaultValue)
    {
        object setting;
        if (!settings.TryGetValue(key, out setting))
        {
            setting = new Setting<T>(key, defaultValue);
            settings.Add(key, setting);
        }
        return (Setting<T>)setting;
    }

    public class Setting<T>
    {
        private readonly string key;
        private readonly T defaultValue;
        private event Action<T> onChanged;

        public Setting(string key, T defaultValue)
        {
            this.key = key;
            this.defaultValue = defaultValue;
        }

        public T Value
        {
            get
            {
                if (!PlayerSaveManager.HasSettings(key))
                    return defaultValue;
                return (T)Convert.ChangeType(PlayerSaveManager.GetSettings<object>(key), typeof(T));
            }
            set
            {
                PlayerSaveManager.UpdateSettings(key, value);
                onChanged?.Invoke(value);
            }
        }

        /// <summary>
        /// Calls the listener with the current value now and with every later value.
        /// </summary>
        public void SubscribeAndUpdate(Action<T> listener)
        {
            onChanged += listener;
            listener(Value);
        }
    }
}
