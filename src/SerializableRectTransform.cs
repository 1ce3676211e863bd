using System;
using UnityEngine;

/// <summary>
/// The layout of a RectTransform as plain numbers, so it can be kept in settings or prefab data
/// and put back on a RectTransform later.
/// </summary>
[Serializable]
public class SerializableRectTransform
{
    public float anchorMinX, anchorMinY, anchorMaxX, anchorMaxY;
    public float pivotX, pivotY;
    public float sizeX, sizeY;
    public float positionX, positionY, positionZ;

    public SerializableRectTransform()
    {
    }

    public SerializableRectTransform(RectTransform rect)
    {
        anchorMinX = rect.anchorMin.x;
        anchorMinY = rect.anchorMin.y;
        anchorMaxX = rect.anchorMax.x;
        anchorMaxY = rect.anchorMax.y;
        pivotX = rect.pivot.x;
        pivotY = rect.pivot.y;
        sizeX = rect.sizeDelta.x;
        sizeY = rect.sizeDelta.y;
        positionX = rect.localPosition.x;
        positionY = rect.localPosition.y;
        positionZ = rect.localPosition.z;
    }

    /// <summary>
    /// Anchors, pivot and size go first, so the position lands where it was taken.
    /// </summary>
    public void SetupRectTransform(ref RectTransform rect)
    {
        rect.anchorMin = new Vector2(anchorMinX, anchorMinY);
        rect.anchorMax = new Vector2(anchorMaxX, anchorMaxY);
        rect.pivot = new Vector2(pivotX, pivotY);
        rect.sizeDelta = new Vector2(sizeX, sizeY);
        rect.localPosition = new Vector3(positionX, positionY, positionZ);
    }
}
