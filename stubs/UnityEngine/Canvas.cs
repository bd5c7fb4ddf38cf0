// Stand-in for the Unity engine: Canvas, the root of a UI, keeping its camera and sorting layer (nothing is drawn).
namespace UnityEngine
{
    /// <summary>A canvas's Transform is a RectTransform: adding a Canvas makes it one.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        /// <summary>The camera the canvas is drawn for.</summary>
        public Camera worldCamera { get; set; }

        public string sortingLayerName { get; set; } = "Default";
    }
}
