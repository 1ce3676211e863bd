/*
 * Keeps two in-memory key/value dictionaries, one for the current game data and one for global
 * settings, and maps save slots to file paths under the persistent data folder. The static
 * constructor calls Reload, which creates the save and settings folders and then loads both
 * dictionaries through DataPrefs. Game data is read from SavePath, the temp save at slot -1, and
 * it stays in memory until WriteSave writes it back. Settings changed through UpdateSettings(key,
 * obj) are written at once. A slot's save can exist as a plain file or with ".jss.enc" appended,
 * and the file helpers check, copy or delete both forms.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Security.Cryptography;
using System.Text;

public static class PlayerSaveManager
{
    private static string HashPath = "SaveHash ";

    private static readonly int SavesCount = 10;
    private static Dictionary<string, object> data;
    private static Dictionary<string, object> settings;

    static PlayerSaveManager()
    {
        Reload();
    }

    /// <summary>
    /// Reads the flag from the settings dictionary, so a missing key gives false.
    /// </summary>
    public static bool IsPurchasingPlayer => HasSettings(IAPHandler.IsPurchasingPlayer) && GetSettings<bool>(IAPHandler.IsPurchasingPlayer);

    /// <summary>
    /// Hashes the ASCII bytes of the input and appends each byte as two uppercase hex digits,
    /// giving 32 characters (byte 10 becomes "0A"). Encoding.ASCII turns non-ASCII characters into
    /// '?' before hashing.
    /// </summary>
    public static string CalculateMD5Hash(string input)
    {
        var md5 = MD5.Create();
        var inputBytes = Encoding.ASCII.GetBytes(input);
        var hash = md5.ComputeHash(inputBytes);
        var sb = new StringBuilder();
        for (var i = 0; i < hash.Length; i++)
        {
            sb.Append(hash[i].ToString("X2"));
        }

        return sb.ToString();
    }

    /// <summary>
    /// Writes to the temp slot's path with ".jss.enc" appended, the same file that ReadFromTempJson
    /// reads.
    /// </summary>
    public static void WriteToTempJson(byte[] data)
    {
        File.WriteAllBytes(GetSavePath(-1) + ".jss.enc", data);
    }

    public static byte[] ReadFromTempJson()
    {
        return File.ReadAllBytes(GetSavePath(-1) + ".jss.enc");
    }

    /// <summary>
    /// With forward true it copies the temp save (slot -1) into the slot, and with forward false it
    /// copies the slot into temp. For example, CloneTempSaveTo(3, true) copies path(-1)+".jss.enc"
    /// to path(3)+".jss.enc". When the source has no ".jss.enc" file, both paths switch to their
    /// plain form.
    /// </summary>
    public static void CloneTempSaveTo(int slot, bool forward)
    {
        string path1 = GetSavePath(forward ? -1 : slot) + ".jss.enc";
        string path2 = GetSavePath(forward ? slot : -1) + ".jss.enc";

        if (!File.Exists(path1))
        {
            path1 = GetSavePath(forward ? -1 : slot);
            path2 = GetSavePath(forward ? slot : -1);
        }

        // File.Copy without overwrite throws if the destination exists, so any old copy is deleted
        // first.
        if (File.Exists(path2))
        {
            File.Delete(path2);
        }

        // If the source is missing in both forms, this throws FileNotFoundException.
        File.Copy(path1, path2);
    }

    /// <summary>
    /// Only empties memory; the save file is unchanged until WriteSave runs.
    /// </summary>
    public static void ClearData()
    {
        if (data != null)
        {
            data.Clear();
        }
    }

    public static string Extention => ".bytes";

    public static string SaveImagePath(int index)
    {
        // "screen.png" is appended directly to the save path, so a slot named "a" maps to
        // ".../a.bytesscreen.png".
        var path =GetSavePath(index) + "screen.png";
        return path;
    }

    /// <summary>
    /// Returns null when the screenshot file is missing or loading throws; the sprite's pivot is
    /// the texture centre.
    /// </summary>
    public static Sprite GetSpriteForSave(int index)
    {
        string path = SaveImagePath(index);
        if (!File.Exists(path))
        {
            return null;
        }

        try
        {
            // The 1x1 size is a placeholder; LoadImage resizes the texture to the image's
            // dimensions.
            var texture2d = new Texture2D(1, 1);
            texture2d.LoadImage(File.ReadAllBytes(path));
            texture2d.Apply();
            return Sprite.Create(texture2d, new Rect(0f,0f, texture2d.width, texture2d.height), Vector3.one * 0.5f);
        }
        catch (Exception e)
        {
            Debug.LogError("Error loading screenshot " + index + " " + e);
            return null;
        }
    }
    
    /// <summary>
    /// The trailing separator lets file names be appended directly.
    /// </summary>
    public static string GetSaveFolder() => Application.persistentDataPath + Path.AltDirectorySeparatorChar + SaveInfo.Folder + Path.AltDirectorySeparatorChar;

    /// <summary>
    /// For example, fileName "x" gives
    /// "&lt;persistentDataPath&gt;/&lt;SaveInfo.Folder&gt;/x.bytes".
    /// </summary>
    public static string GetSavePath(string fileName) => GetSaveFolder() + fileName + Extention;

    /// <summary>
    /// Deletes only the plain file for SaveInfo.DefaultName, not a ".jss.enc" variant.
    /// </summary>
    public static void ClearAutosave()
    {
        var path = GetSavePath(SaveInfo.DefaultName);
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }

    /// <summary>
    /// Removes both the plain and the ".jss.enc" file for the slot; either may be absent.
    /// </summary>
    public static void DeleteSave(int slot)
    {
        string path = GetSavePath(slot);

        if (File.Exists(path))
        {
            File.Delete(path);
        }

        path += ".jss.enc";
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }

    /// <summary>
    /// Same removal as DeleteSave, applied to the temp slot -1.
    /// </summary>
    public static void ClearTemp()
    {
        var path = GetSavePath(-1);

        if (File.Exists(path))
        {
            File.Delete(path);
        }

        var path2 = path + ".jss.enc";

        if (File.Exists(path2))
        {
            File.Delete(path2);
        }
    }

    /// <summary>
    /// A slot whose name from ApplicationManager is null or empty falls back to
    /// SaveInfo.DefaultName, so all such slots share one file.
    /// </summary>
    public static string GetSavePath(int slot) => GetSavePath(string.IsNullOrEmpty(ApplicationManager.GetSaveName(slot)) ? SaveInfo.DefaultName : ApplicationManager.GetSaveName(slot));

    /// <summary>
    /// Counts a save in either form.
    /// </summary>
    public static bool HasSave(int slot) => File.Exists(GetSavePath(slot)) || File.Exists(GetSavePath(slot) + ".jss.enc");

    /// <summary>
    /// Any file at all in the save folder counts, including the temp save and screenshots. A missing
    /// folder (the start screen's New game deletes it) holds none.
    /// </summary>
    public static bool HasAnySave() => Directory.Exists(GetSaveFolder()) && Directory.GetFiles(GetSaveFolder()).Length != 0;

    /// <summary>
    /// The temp save path, where game data is loaded from and written to.
    /// </summary>
    public static string SavePath => GetSavePath(-1);

    /// <summary>
    /// Both the folder and the file are named after SaveInfo.SettingsFolder:
    /// "&lt;persistent&gt;/&lt;SettingsFolder&gt;/&lt;SettingsFolder&gt;.bytes".
    /// </summary>
    public static string SettingsPath => Application.persistentDataPath + Path.AltDirectorySeparatorChar + SaveInfo.SettingsFolder + Path.AltDirectorySeparatorChar + SaveInfo.SettingsFolder + Extention;

    public static string PresistentFolder => Application.persistentDataPath + Path.AltDirectorySeparatorChar;


    //Loading
    public static void Reload()
    {
        // The folders are created before loading so that later writes into them have a directory.
        // Reload replaces both dictionaries, which discards unsaved changes to the game data.
        if (!Directory.Exists(PresistentFolder + SaveInfo.Folder))
        {
            Directory.CreateDirectory(PresistentFolder + SaveInfo.Folder);
        }

        if (!Directory.Exists(PresistentFolder + SaveInfo.SettingsFolder))
        {
            Directory.CreateDirectory(PresistentFolder + SaveInfo.SettingsFolder);
        }

        data = DataPrefs.LoadWithUnityData<Dictionary<string, object>>(SavePath);
        ReloadSettings();
    }

    private static void ReloadSettings()
    {
        settings = DataPrefs.LoadWithUnityData<Dictionary<string, object>>(SettingsPath);
    }

    public static bool HasKey(string key)
    {
        return data != null && data.ContainsKey(key);
    }

    /// <summary>
    /// Inserts the key or overwrites its value, creating the dictionary if it is null; this changes
    /// memory only.
    /// </summary>
    public static void AddSave(string key, object obj)
    {
        if (data != null)
        {
            if (data.ContainsKey(key))
            {
                data[key] = obj;
            }
            else
            {
                data.Add(key, obj);
            }
        }
        else
        {
            data = new Dictionary<string, object>();
            data.Add(key, obj);
        }
    }

    /// <summary>
    /// Loads the settings lazily if needed, adds or overwrites the key, then writes the whole
    /// dictionary to SettingsPath.
    /// </summary>
    public static void UpdateSettings(string key, object obj)
    {
        if (settings == null)
        {
            ReloadSettings();
        }

        if (settings != null)
        {
            if (settings.ContainsKey(key))
            {
                settings[key] = obj;
            }
            else
            {
                settings.Add(key, obj);
            }
        }
        else
        {
            settings = new Dictionary<string, object>();
            settings.Add(key, obj);
        }

        DataPrefs.SaveWithUnityData(SettingsPath, settings);
    }


    /// <summary>
    /// Writes the current settings unchanged, and does nothing if none could be loaded.
    /// </summary>
    public static void UpdateSettings()
    {
        if (settings == null)
        {
            ReloadSettings();
        }

        if (settings != null)
        {
            DataPrefs.SaveWithUnityData(SettingsPath, settings);
        }
    }



    /// <summary>
    /// A missing key or missing settings gives default(T). The direct cast unboxes, so a value
    /// stored as one type and read as another (a long read as int) throws InvalidCastException,
    /// unlike LoadSave.
    /// </summary>
    public static T GetSettings<T>(string key)
    {
        if (settings == null)
        {
            ReloadSettings();
        }

        T value = default(T);
        if (settings != null)
        {
            object obj = null;
            if (settings.TryGetValue(key, out obj))
            {
                value = (T)obj;
            }
        }

        return value;
    }

    public static bool HasSettings(string key)
    {
        if (settings == null)
        {
            ReloadSettings();
        }
        if (settings == null)
        {
            return false;
        }

        return settings.ContainsKey(key);
    }

    /// <summary>
    /// Nothing is written while data is null, that is, before anything has been loaded or added.
    /// </summary>
    public static void WriteSave()
    {
        if (data != null)
        {
            SaveData();
        }
    }

    private static void SaveData()
    {
        DataPrefs.SaveWithUnityData(SavePath, data);
    }

    public static bool HasSave(string file) => File.Exists(GetSavePath(file)) || File.Exists(GetSavePath(file) + ".jss.enc");

    /// <summary>
    /// Prefers the ".jss.enc" file's local last-write time, then the plain file's. If neither
    /// exists it logs an error and returns DateTime.Now.
    /// </summary>
    public static DateTime GetSaveDateTime(string file)
    {
        string savePath = GetSavePath(file);
        string path = savePath + ".jss.enc";
        if (File.Exists(path))
        {
            return File.GetLastWriteTime(path);
        }
        if (!File.Exists(savePath))
        {
            Debug.LogError("No save on path " + savePath);
            return DateTime.Now;
        }
        return File.GetLastWriteTime(savePath);
    }

    public static void RemoveSave(string name)
    {
        if ((data != null))
        {
            data.Remove(name);
        }
    }

    /// <summary>
    /// A missing key or null data gives default(T). IConvertible values go through ToType, so a
    /// stored long or double can be read as int (2.7 becomes 3). Other values are cast directly,
    /// and a failed conversion throws.
    /// </summary>
    public static T LoadSave<T>(string name)
    {
        if ((data != null))
        {
            object stored = null;
            if (data.TryGetValue(name, out stored))
            {

                if (stored is IConvertible)
                {
                    var convertible = stored as IConvertible;
                    return (T)convertible.ToType(typeof(T), null);
                }
                else
                {
                    return (T)stored;
                }

            }
            return default(T);
        }
        else
        {
            return default(T);
        }
    }
}
