/*
 * Wraps Resources.Load and LoadAll with a forced garbage collection before each load, and trims
 * file paths into a Resources-style relative form.
 */
using System.IO;
using UnityEngine;

public static class ResourcesLoader
{
    public static T Load<T>(string path) where T : UnityEngine.Object
    {
        System.GC.Collect();

        return Resources.Load<T>(path);
    }

    public static T[] LoadAll<T>(string path) where T : UnityEngine.Object
    {
        System.GC.Collect();

        return Resources.LoadAll<T>(path);
    }

    /// <summary>
    /// Returns the path from the first segment equal to startAfterPart (ignoring case) onward,
    /// including that segment, with the extension removed. For example,
    /// "Assets/Resources/Items/sword.prefab" with "Items" gives "Items/sword". It returns null when
    /// no segment matches. Only '/' separates segments.
    /// </summary>
    public static string CropPath(string path, string startAfterPart)
    {
        string[] tileFolders = path.Split(Path.AltDirectorySeparatorChar);
        int itemsIndex = -1;

        for (int i = 0; i < tileFolders.Length; i++)
        {
            var f = tileFolders[i];
            if (f.Equals(startAfterPart, System.StringComparison.OrdinalIgnoreCase))
            {
                itemsIndex = i;
                break;
            }
        }

        if (itemsIndex == -1)
        {
            return null;
        }

        //Stript extention
        if (tileFolders.Length > 0)
        {
            int lastIndex = tileFolders.Length - 1;
            // Cuts at the first dot, so "a.b.png" becomes "a".
            int dotIndex = tileFolders[lastIndex].IndexOf(".", System.StringComparison.OrdinalIgnoreCase);
            if (dotIndex >= 0)
            {
                tileFolders[lastIndex] = tileFolders[lastIndex].Substring(0, dotIndex);
            }
        }

        return string.Join(Path.AltDirectorySeparatorChar.ToString(),
            tileFolders, itemsIndex, tileFolders.Length - itemsIndex);
    }
}
