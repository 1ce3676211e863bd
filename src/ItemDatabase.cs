/*
 * Manages the game's SQLite files on disk: a copy of the bundled database at data/data.db and save
 * databases under the autosave folder. Slot -1 is the working database that ConnectionString
 * opens. On Start it loads the bundled database and compares its hash with the stored copy. It
 * refreshes the stored copy and the working save when they differ or are missing, and sets Ready
 * only after that. The static helpers delete, copy and read save files by slot, naming each file
 * from ApplicationManager.GetSaveName.
 */
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System;
using UnityEngine;

public class ItemDatabase: Singleton<ItemDatabase> {
    public readonly static string saveFolder = "autosave";
    public readonly static string dataFolder = "data";
    public readonly static string dataName  = "data";

    public readonly static string defaultSaveName = "autoSave";

    private static int saveCount = 3;


    public static void ClearTempDatabase()
    {
        var path = GetDatabasePath(-1);
        if(File.Exists(path)) {
            File.Delete(path);
        }
    }

    public static void WriteDatabaseToTemp(byte[] db)
    {
        var path = GetDatabasePath(-1);
        File.WriteAllBytes(path, db);
    }

    public static byte[] ReadTempDatabaseData()
    {
        var path = GetDatabasePath(-1);
        return File.ReadAllBytes(path);
    }

    /// <summary>
    /// With forward, the working database (slot -1) is copied into the slot; otherwise the slot's
    /// file is copied into the working one. The target is deleted first because File.Copy without
    /// overwrite throws when it exists.
    /// </summary>
    public static void CloneDatabase(int slot, bool forward) {
        string fromPath = GetDatabasePath(forward ? -1 : slot);
        string toPath = GetDatabasePath(forward ? slot : -1);
        
        if (File.Exists(toPath))
        {
            File.Delete(toPath);
        }
        File.Copy(fromPath, toPath);
    }

    public static string GetDatabasePath(int slot) {
        // A null or empty save name falls back to autoSave, so an unnamed slot resolves to
        // persistentDataPath/autosave/autoSave.db.
        string saveName = string.IsNullOrEmpty(ApplicationManager.GetSaveName(slot)) ? defaultSaveName : ApplicationManager.GetSaveName(slot);

        return string.Concat(
            Application.persistentDataPath,
            Path.AltDirectorySeparatorChar,
            saveFolder,
            Path.AltDirectorySeparatorChar,
            saveName,
            ".db");
    }

    public static string ConnectionString {
        get {
            string dbFile = GetDatabasePath(-1);
            
			return "URI=file:" + dbFile; //Path to database.
        }
    }

    public static string DefaultConnectionString {
        get {
            string dbFile = string.Concat(
                Application.persistentDataPath,
                Path.AltDirectorySeparatorChar,
                dataFolder,
                Path.AltDirectorySeparatorChar,
                dataName,
                ".db");

            return "URI=file:" + dbFile; //Path to database.
        }
    }

    public bool Ready { get; private set; }


    /// <summary>
    /// The files count as equal only when both hashes were read; a missing or unreadable file makes
    /// the result false.
    /// </summary>
    private bool SameDbFile(string pathFrom, string pathTo) {
        string fileMD5From = GetMD5(pathFrom);
        string fileMD5To = GetMD5(pathTo);

        if(string.IsNullOrEmpty(fileMD5From) || string.IsNullOrEmpty(fileMD5To)) {
            return false;
        }

        return fileMD5From.Equals(fileMD5To, StringComparison.Ordinal);
    }

    private string GetMD5(string path) {
        using(MD5 md5 = MD5.Create()){
            try {
                using(var stream = File.OpenRead(path)) {
                    // The hash bytes are turned into a string with the default encoding only so
                    // two hashes can be compared, and null signals a read failure.
                    return Encoding.Default.GetString(md5.ComputeHash(stream));
                }
            } catch(System.Exception e) {
                Debug.LogWarning(e);
                return null;
            }
        }
    }

    private string GetMD5(byte[] file) {
        using(MD5 md5 = MD5.Create()){
            return Encoding.Default.GetString(md5.ComputeHash(file));
        }
    }

    public static string DefaultDBPath {
        get {
            // A jar URL to assets/Data.db inside the archive at Application.dataPath, fetched
            // through WWW in WriteDatabase.
            return "jar:file://" + Application.dataPath + "!/assets/Data.db";
        }
    }

    private void DeletePresistent() {
        string filePath = 
        string.Concat(
            Application.persistentDataPath,
            Path.AltDirectorySeparatorChar,
            "data",
            Path.AltDirectorySeparatorChar,
            "data.db");

        try {
            if(File.Exists(filePath)) {
                File.Delete(filePath);
            }
        } catch(Exception e) {
            Debug.LogError(e);
        }
    }

    /// <summary>
    /// Ready stays false while WriteDatabase runs, so other code can wait until the files are in
    /// place.
    /// </summary>
    private System.Collections.IEnumerator Start() {
        Ready = false;
        yield return StartCoroutine(WriteDatabase());
        Ready = true;
    }

    static string AutosaveDatabasePath
    {
        get
        {
            // Unlike GetDatabasePath, this uses SaveInfo.DefaultName rather than a slot's save
            // name.
            return string.Concat(
            Application.persistentDataPath,
            Path.AltDirectorySeparatorChar,
            saveFolder,
            Path.AltDirectorySeparatorChar,
            SaveInfo.DefaultName,
            ".db");
        }
    }

    
    public static void ClearAutosave() {
        if(File.Exists(AutosaveDatabasePath)) {
            File.Delete(AutosaveDatabasePath);
        }
    }
    public static void ClearTemp() {
        DeleteSave(-1);
    }

    public static void DeleteSave(int slot) {
        var path = GetDatabasePath(slot);
        if(File.Exists(path)) {
            File.Delete(path);
        }
    }

    System.Collections.IEnumerator RewriteDatabase() {
        yield return StartCoroutine(WriteDatabase());
    }

    System.Collections.IEnumerator WriteDatabase() {
        // Taken from slot -1, which resolves to the same file as savePath below, so ClearSavedData
        // acts on the save just written.
        string connectionString = ConnectionString;
        string saveName = ApplicationManager.GetSaveName(-1);
        saveName = string.IsNullOrEmpty(saveName) ? defaultSaveName : saveName;
        
        string dataPath = 
        string.Concat(
            Application.persistentDataPath,
            Path.AltDirectorySeparatorChar,
            dataFolder,
            Path.AltDirectorySeparatorChar,
            dataName,
            ".db");

        string savePath = string.Concat(
            Application.persistentDataPath,
            Path.AltDirectorySeparatorChar,
            saveFolder,
            Path.AltDirectorySeparatorChar,
            saveName,
            ".db");

        var loadedDB = DefaultDBPath;
        WWW www = new WWW (loadedDB);
        // Yielding the WWW waits for the bundled database to finish loading before its bytes are
        // read.
        yield return www;

        if(String.IsNullOrEmpty (www.error)) {
            if (File.Exists(dataPath)) {
                var dataMD5 = GetMD5(www.bytes);
                var storedDataMD5 = GetMD5(dataPath);
                // If the stored file could not be hashed, its hash is null, the comparison is
                // unequal, and the stored copy is rewritten.
                if (!dataMD5.Equals(storedDataMD5)) { //Write data only if loaded db differes from stored
                    File.Delete(dataPath);
                    File.WriteAllBytes(dataPath, www.bytes);
                    if (File.Exists(savePath))
                    {
                        // When the data changed and a save exists, the save is handed to
                        // UpdateSave rather than replaced.
                        SQLite.Instance.UpdateSave();
                    }
                    else
                    {
                        // CreateDirectory does nothing when the folder exists; a new save starts
                        // as the bundled bytes with its saved data cleared.
                        Directory.CreateDirectory(Application.persistentDataPath + Path.AltDirectorySeparatorChar + saveFolder);
                        File.WriteAllBytes(savePath, www.bytes);
                        SQLite.Instance.ClearSavedData(connectionString);
                    }
                }
                else if(!File.Exists(savePath)){
                    Directory.CreateDirectory(Application.persistentDataPath + Path.AltDirectorySeparatorChar + saveFolder);
                    File.WriteAllBytes(savePath, www.bytes);
                    SQLite.Instance.ClearSavedData(connectionString);
                }
            }
            else // Store new db if haven't stored before
            {
                // With no stored data file, the data copy is written and any existing save is
                // replaced by a fresh one.
                Directory.CreateDirectory(Application.persistentDataPath + Path.AltDirectorySeparatorChar + dataFolder);
                File.WriteAllBytes(dataPath, www.bytes);
                Directory.CreateDirectory(Application.persistentDataPath + Path.AltDirectorySeparatorChar + saveFolder);
                if (File.Exists(savePath))
                {
                    File.Delete(savePath);
                }
                File.WriteAllBytes(savePath, www.bytes);
                SQLite.Instance.ClearSavedData(connectionString);
            }
        } else {
            // On a load error nothing is written and the error is logged.
            Debug.LogError(www.error);
        }
        yield return new WaitForEndOfFrame ();
    }
}
