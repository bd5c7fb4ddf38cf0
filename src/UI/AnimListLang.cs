/*
 * Animation list whose entries are AnimationLang objects, each with one sprite per language,
 * created for each given name.
 */
namespace Priravia.UI
{
    public class AnimListLang : AbstractAnimList<AnimationLang>
    {
        public AnimListLang(string objectName, params string[] animationNames) : base(objectName, animationNames)
        {
        }

        protected override AnimationLang AnimFromName(string objectName, string animName)
        {
            return new AnimationLang(objectName, animName);
        }
    }
}
