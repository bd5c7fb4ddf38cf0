// Stand-in for the Unity engine: Scene, a loaded scene (scenes hold no content here).
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal readonly SceneData data;

        internal Scene(SceneData data)
        {
            this.data = data;
        }

        public string name => data?.name;

        /// <summary>The scene's index: scene names are numbered in the order they are first loaded.</summary>
        public int buildIndex => data?.buildIndex ?? -1;
    }

    // One loaded scene; the objects point to it.
    internal sealed class SceneData
    {
        internal readonly string name;
        internal readonly int buildIndex;

        internal SceneData(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }
    }

    public enum LoadSceneMode
    {
        Single
    }
}
