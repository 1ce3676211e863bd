using UnityEngine;

/// <summary>
/// One row of PickUpData: an item lying in a scene, where and how it lies.
/// </summary>
public class PickUpItemData
{
    public int Id { get; private set; }
    public Vector3 Position { get; private set; }
    public Quaternion Rotation { get; private set; }
    public string SceneName { get; private set; }
    public BaseItem Item { get; private set; }

    public PickUpItemData(int id, float positionX, float positionY, float positionZ, float rotationX,
        float rotationY, float rotationZ, float rotationW, string sceneName, BaseItem item)
    {
        Id = id;
        Position = new Vector3(positionX, positionY, positionZ);
        Rotation = new Quaternion(rotationX, rotationY, rotationZ, rotationW);
        SceneName = sceneName;
        Item = item;
    }
}
