/*
 * Animation list whose entries are AnimationSelectableLang objects, each holding off and on
 * sprites for every language, one per given name.
 */
namespace Priravia.UI
{
    public class AnimListSelectableLang : AbstractAnimList<AnimationSelectableLang>
    {
        public AnimListSelectableLang(string objectName, params string[] animationNames) : base(objectName, animationNames)
        {
        }

        protected override AnimationSelectableLang AnimFromName(string objectName, string animName)
        {
            return new AnimationSelectableLang(objectName, animName);
        }
    }
}
