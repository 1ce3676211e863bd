using UnityEngine;

/// <summary>
/// Footstep sounds by surface: a surface is found by its id (SurfaceIdentifier, terrain layer) or
/// by one of its textures; the first surface is the default. Faster steps sound louder.
/// </summary>
public class FootStepManager : Singleton<FootStepManager>
{
    [System.Serializable]
    public class Surface
    {
        public int id;
        public Texture[] textures = new Texture[0];
        public AudioClip[] clips = new AudioClip[0];
        public float minPitch = 0.9f;
        public float maxPitch = 1.1f;
        public float volume = 1f;
    }

    [SerializeField]
    Surface[] surfaces = new Surface[0];

    /// <summary>
    /// A clip of the surface with this id, else with this texture, else of the default surface;
    /// null when there is none. The volume grows with the speed up to full at 1.
    /// </summary>
    public AudioClip GetClip(int id, Texture texture, float speed, out float pitch, out float volume)
    {
        pitch = 1f;
        volume = 0f;
        Surface surface = System.Array.Find(surfaces, x => x.id == id && id >= 0);
        if (surface == null && texture != null)
        {
            surface = System.Array.Find(surfaces, x => System.Array.IndexOf(x.textures, texture) >= 0);
        }
        if (surface == null && surfaces.Length > 0)
        {
            surface = surfaces[0];
        }
        if (surface == null || surface.clips.Length == 0)
        {
            return null;
        }

        pitch = Random.Range(surface.minPitch, surface.maxPitch);
        volume = surface.volume * Mathf.Clamp01(speed);
        return surface.clips[Random.Range(0, surface.clips.Length)];
    }

    /// <summary>
    /// The index of the terrain layer that covers the most of the point, or -1 off the terrain.
    /// </summary>
    public static int GetTerrainTextureId(Vector3 position, Terrain terrain)
    {
        TerrainData data = terrain.terrainData;
        if (data == null || data.alphamapWidth == 0 || data.alphamapHeight == 0)
        {
            return -1;
        }

        Vector3 local = position - terrain.transform.position;
        int x = Mathf.FloorToInt(local.x / data.size.x * data.alphamapWidth);
        int z = Mathf.FloorToInt(local.z / data.size.z * data.alphamapHeight);
        if (x < 0 || z < 0 || x >= data.alphamapWidth || z >= data.alphamapHeight)
        {
            return -1;
        }

        float[,,] map = data.GetAlphamaps(x, z, 1, 1);
        int best = -1;
        float bestWeight = 0f;
        for (int i = 0; i < map.GetLength(2); i++)
        {
            if (map[0, 0, i] > bestWeight)
            {
                bestWeight = map[0, 0, i];
                best = i;
            }
        }
        return best;
    }
}
