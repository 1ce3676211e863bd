// Stand-in for UnityEngine.QualitySettings: the project's quality levels (four: QualityManager picks
// 0..3 by memory) and the one in use.
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static string[] names { get; } = { "Very Low", "Low", "Medium", "High" };

        private static int level = names.Length - 1;

        public static int GetQualityLevel() => level;

        /// <summary>An index outside the levels is ignored.</summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true)
        {
            if (index >= 0 && index < names.Length)
            {
                level = index;
            }
        }
    }
}
