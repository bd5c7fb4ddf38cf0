/*
 * Parses fixed-position fields out of scene names according to a pattern string. The constructor
 * records where the letters S, D, W, Z and N sit in the pattern. Each accessor then cuts the scene
 * name at that offset: most take one character, while the level number and level name run to the
 * end of the string. A letter missing from the pattern gives an index of -1, and `Substring` then
 * throws.
 */
namespace Priravia.Engine.Core
{
    public class LayoutNameFormat
    {
        public readonly int minSize;
        private readonly int storyIndex;
        private readonly int difficultyIndex;
        private readonly int worldIndex;
        private readonly int zoneIndex;
        private readonly int levelIndex;

        public LayoutNameFormat(string format)
        {
            // One less than the pattern length; for example, a six-character pattern gives 5.
            minSize = format.Length - 1;
            storyIndex = format.IndexOf('S');
            difficultyIndex = format.IndexOf('D');
            worldIndex = format.IndexOf('W');
            zoneIndex = format.IndexOf('Z');
            levelIndex = format.IndexOf('N');
        }

        public string StoryString(string sceneName)
        {
            return sceneName.Substring(storyIndex, 1);
        }

        public string DifficultyString(string sceneName)
        {
            return sceneName.Substring(difficultyIndex, 1);
        }

        public int WorldNo(string sceneName)
        {
            // Only one digit is read, so world numbers range from 0 to 9, and a non-digit
            // character makes `int.Parse` throw.
            return int.Parse(sceneName.Substring(worldIndex, 1));
        }

        public string ZoneId(string sceneName)
        {
            return sceneName.Substring(zoneIndex, 1);
        }

        public string LevelNo(string sceneName)
        {
            // Takes everything from the N position onward, so level numbers may have several
            // characters.
            return sceneName.Substring(levelIndex);
        }

        public string LevelName(string sceneName)
        {
            // Starts at the zone character, so the name includes the zone and everything after it.
            return sceneName.Substring(zoneIndex);
        }
    }
}
