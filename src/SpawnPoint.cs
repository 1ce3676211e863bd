/// <summary>
/// A serializable record of a scene name plus a player position and rotation. Equals matches the
/// scene name as a string and compares position and rotation with Unity's == operators, which allow
/// a small tolerance. The one-argument constructor leaves the position at zero and the rotation as
/// an all-zero quaternion. GetHashCode folds the three hashes together with a factor of 7, starting
/// from 161.
/// </summary>
[System.Serializable]
public class SpawnPoint
{
    public string sceneName;
    public UnityEngine.Vector3 playerPosition;
    public UnityEngine.Quaternion playerRotation;

    public SpawnPoint(string name)
    {
        this.sceneName = name;
    }

    public SpawnPoint(string name, UnityEngine.Vector3 position, UnityEngine.Quaternion rotation)
    {
        this.sceneName = name; playerPosition = position; playerRotation = rotation;
    }

    public override string ToString()
    {
        return $"Scene: {sceneName} Position: {playerPosition.ToString()}, Rotation {playerRotation.ToString()}";
    }

    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }
        if (this == obj)
        {
            return true;
        }

        SpawnPoint spawnPoint = obj as SpawnPoint;

        return spawnPoint != null && (this.sceneName.Equals(spawnPoint.sceneName) && (playerPosition == spawnPoint.playerPosition) && (playerRotation == spawnPoint.playerRotation));
    }

    public override int GetHashCode() => (((unchecked(23 * 7) + sceneName.GetHashCode()) * 7 + playerPosition.GetHashCode()) * 7 + playerRotation.GetHashCode());
}
