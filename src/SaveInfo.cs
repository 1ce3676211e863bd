/// <summary>
/// Names of the save files and folders under persistentDataPath. Slot 0 is the autosave, slot -1
/// the working temp save and IAPSaveIndex the slot kept for purchases. The saves share the folder
/// of the item databases ("autosave", which a new game clears); settings live apart.
/// </summary>
public static class SaveInfo
{
    public const string Folder = "autosave";
    public const string SettingsFolder = "settings";
    public const string DefaultName = "autosave";
    public const string TempSave = "temp";
    public const string IAPName = "iap_save";
    public const int IAPSaveIndex = -2;
}
