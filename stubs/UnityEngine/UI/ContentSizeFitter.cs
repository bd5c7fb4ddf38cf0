// Stand-in for the Unity engine: ContentSizeFitter, which would size a UI object to its content; here it keeps its settings.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode
        {
            Unconstrained,
            PreferredSize
        }

        public FitMode horizontalFit { get; set; }
    }
}
