/*
 * Animation list whose entries are AnimationSimple objects, each holding one sprite regardless of
 * selection, one per given name.
 */
namespace Priravia.UI
{
    public class AnimListSimple : AbstractAnimList<AnimationSimple>
    {
        public AnimListSimple(string objectName, params string[] animationNames) : base(objectName, animationNames)
        {
        }

        protected override AnimationSimple AnimFromName(string objectName, string animName)
        {
            return new AnimationSimple(objectName, animName);
        }
    }
}
