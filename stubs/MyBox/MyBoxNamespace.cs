// Stand-in for the MyBox package (attributes and helpers for Unity). AutomaticWeapon and AssaultRifle
// import its namespace but call none of its members, so only the namespace is declared.
namespace MyBox
{
    internal static class MyBoxNamespace
    {
    }
}
