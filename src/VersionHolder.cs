/*
 * Publishes the version chosen in the Inspector through a static property, set in Awake. Until an
 * Awake runs, Version reads as Beta, the enum's default value.
 */
using UnityEngine;

public class VersionHolder : MonoBehaviour
{
    [SerializeField] private GameVersion versionToBeSet;
    private static GameVersion version;

    public static GameVersion Version
    {
        get { return version; }
    }

    private void Awake()
    {
        version = versionToBeSet;
    }

    public enum GameVersion
    {
        Beta,
        Release
    }
}
