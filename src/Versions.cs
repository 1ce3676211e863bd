/*
 * Parses "major.minor.subMinor" strings into three ints, with -1 marking parts not given, and
 * compares versions part by part. ApplicationVersion builds a new Version from Application.version
 * each time it is read.
 */
using UnityEngine;

[System.Serializable]
public class Version
{
    [SerializeField]
    int major = -1, minor = -1, subMinor = -1;

    public int Major => major;
    public int Minor => minor;
    public int SubMinor => subMinor;

    /// <summary>
    /// A version counts as invalid when any part is missing or negative, or when all three are
    /// zero; "1.2" leaves subMinor at -1 and is invalid.
    /// </summary>
    public bool IsInvalid => major < 0 || minor < 0 || subMinor < 0 || (major == 0 && minor == 0 && subMinor == 0);

    /// <summary>
    /// A null or empty string, or one with more than three parts, leaves every part at -1. A
    /// non-numeric part makes int.Parse throw FormatException.
    /// </summary>
    public Version(string version)
    {
        if (string.IsNullOrEmpty(version))
        {
            return;
        }

        var parts = version.Split('.');
        if (parts.Length > 3 || version.Length < 1)
        {
            Debug.LogError("Not correct version lenght");
            return;
        }

        major = int.Parse(parts[0]);
        if (parts.Length > 1)
        {
            minor = int.Parse(parts[1]);
        }

        if (parts.Length > 2)
        {
            subMinor = int.Parse(parts[2]);
        }
    }

    /// <summary>
    /// Compares major, then minor, then subMinor, and is true only when this version is strictly
    /// greater; for example, 1.4.0 against 1.3.9 is decided at minor and gives true. A null
    /// argument returns IsInvalid.
    /// </summary>
    public bool IsNewerThan(Version version)
    {
        if (version == null)
        {
            return IsInvalid;
        }
        if (version.major != this.major)
        {
            return version.major < this.major;
        }
        if (version.minor != this.minor)
        {
            return version.minor < this.minor;
        }
        if (version.subMinor < this.subMinor)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Adds exact equality of all three parts to IsNewerThan.
    /// </summary>
    public bool IsNewerOrEqual(Version version)
    {
        if (version == null)
        {
            return IsInvalid;
        }
        if (version.major == this.major && version.minor == this.minor && version.subMinor == this.subMinor)
        {
            return true;
        }
        return IsNewerThan(version);
    }

    public override string ToString()
    {
        return $"{major}.{minor}.{subMinor}";
    }
}

public static class ApplicationExtention
{
    public static Version ApplicationVersion => new Version(Application.version);
}
