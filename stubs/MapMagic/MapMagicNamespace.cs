// Stand-in for the MapMagic package (terrain generation for Unity). ReloadBullets imports its namespace
// but calls none of its members, so only the namespace is declared.
namespace MapMagic
{
    internal static class MapMagicNamespace
    {
    }
}
