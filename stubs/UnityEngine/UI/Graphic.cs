// Stand-in for the Unity engine: Graphic, the base of the drawn UI components, keeping its colour (nothing is drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>A UI object's Transform is a RectTransform: adding a Graphic makes it one.</summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;

        /// <summary>The object's Transform, which is a RectTransform on a UI object.</summary>
        public RectTransform rectTransform => transform as RectTransform;
    }
}
