// Stand-in for the Unity engine: CanvasGroup, the opacity shared by a UI object and its children (kept, not drawn).
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        private float alphaValue = 1f;

        /// <summary>Opacity, from 0 (invisible) to 1; kept between those bounds.</summary>
        public float alpha
        {
            get { return alphaValue; }
            set { alphaValue = Mathf.Clamp01(value); }
        }
    }
}
