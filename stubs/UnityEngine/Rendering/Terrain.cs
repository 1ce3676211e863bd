// Stand-in for UnityEngine.Terrain, TerrainData and SplatPrototype (Unity's engine is not here): a
// terrain's data, the textures of its splat layers and the alphamap that weighs them per point.
namespace UnityEngine
{
    public sealed class Terrain : Behaviour
    {
        public TerrainData terrainData { get; set; }
    }

    public sealed class TerrainData : Object
    {
        float[,,] alphamaps = new float[0, 0, 0];

        public SplatPrototype[] splatPrototypes { get; set; } = new SplatPrototype[0];

        public Vector3 size { get; set; } = new Vector3(1000f, 600f, 1000f);

        public int alphamapWidth => alphamaps.GetLength(1);

        public int alphamapHeight => alphamaps.GetLength(0);

        /// <summary>The layer weights of the area [y, x, layer], as SetAlphamaps stored them.</summary>
        public float[,,] GetAlphamaps(int x, int y, int width, int height)
        {
            int layers = alphamaps.GetLength(2);
            float[,,] area = new float[height, width, layers];
            for (int j = 0; j < height; j++)
                for (int i = 0; i < width; i++)
                    for (int l = 0; l < layers; l++)
                        area[j, i, l] = alphamaps[y + j, x + i, l];
            return area;
        }

        public void SetAlphamaps(int x, int y, float[,,] map)
        {
            if (alphamaps.GetLength(0) < y + map.GetLength(0) || alphamaps.GetLength(1) < x + map.GetLength(1) || alphamaps.GetLength(2) != map.GetLength(2))
                alphamaps = new float[y + map.GetLength(0), x + map.GetLength(1), map.GetLength(2)];
            for (int j = 0; j < map.GetLength(0); j++)
                for (int i = 0; i < map.GetLength(1); i++)
                    for (int l = 0; l < map.GetLength(2); l++)
                        alphamaps[y + j, x + i, l] = map[j, i, l];
        }
    }

    public sealed class SplatPrototype
    {
        public Texture2D texture { get; set; }
    }
}
