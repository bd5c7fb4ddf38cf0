/*
 * Animation list whose entries are AnimationSelectable objects, each with an off and an on sprite,
 * created for each given name.
 */
namespace Priravia.UI
{
    public class AnimListSelectable : AbstractAnimList<AnimationSelectable>
    {
        public AnimListSelectable(string objectName, params string[] animationNames) : base(objectName, animationNames)
        {
        }

        protected override AnimationSelectable AnimFromName(string objectName, string animName)
        {
            return new AnimationSelectable(objectName, animName);
        }
    }
}
