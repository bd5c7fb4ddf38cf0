// Stand-in for the Unity engine: QualitySettings, the project's quality levels, with the chosen one kept.
namespace UnityEngine
{
    public static class QualitySettings
    {
        private static readonly string[] levelNames = { "Low", "Medium", "High" };
        private static int level = levelNames.Length - 1;

        public static string[] names => (string[])levelNames.Clone();

        public static int GetQualityLevel() => level;

        public static void SetQualityLevel(int index)
        {
            level = Mathf.Clamp(index, 0, levelNames.Length - 1);
        }

        public static void IncreaseLevel(bool applyExpensiveChanges) => SetQualityLevel(level + 1);

        public static void DecreaseLevel(bool applyExpensiveChanges) => SetQualityLevel(level - 1);
    }
}
