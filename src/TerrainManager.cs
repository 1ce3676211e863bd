using UnityEngine;

/// <summary>
/// The layout of the streamed terrain: sectors of sectorData.size metres, kept loaded within
/// sectorData.distance metres of the player.
/// </summary>
public class TerrainManager : Singleton<TerrainManager>
{
    [System.Serializable]
    public class SectorData
    {
        public float size = 500f;
        public float distance = 500f;
    }

    public SectorData sectorData = new SectorData();
}
