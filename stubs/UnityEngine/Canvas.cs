// Stand-in for the Unity engine: Canvas, the root of a UI, keeping its camera and sorting layer (nothing is drawn).
namespace UnityEngine
{
    /// <summary>A canvas's Transform is a RectTransform: adding a Canvas makes it one.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        [SerializeField] private Camera worldCameraValue;
        [SerializeField] private string sortingLayerNameValue = "Default";

        /// <summary>The camera the canvas is drawn for.</summary>
        public Camera worldCamera
        {
            get { return worldCameraValue; }
            set { worldCameraValue = value; }
        }

        public string sortingLayerName
        {
            get { return sortingLayerNameValue; }
            set { sortingLayerNameValue = value; }
        }
    }
}
