// Stand-in for UnityEngine.Terrain, TerrainData and SplatPrototype (Unity's engine is not here): a
// terrain's data and the textures of its splat layers.
namespace UnityEngine
{
    public sealed class Terrain : Behaviour
    {
        public TerrainData terrainData { get; set; }
    }

    public sealed class TerrainData : Object
    {
        public SplatPrototype[] splatPrototypes { get; set; } = new SplatPrototype[0];
    }

    public sealed class SplatPrototype
    {
        public Texture2D texture { get; set; }
    }
}
