/*
 * Marks this singleton, active from the start, as the object that registers the "Sfx/Cutscene"
 * sounds globally at Awake.
 */
using Fabric;

namespace Priravia.Behaviours.Main
{
    public class CutsceneSoundsManager : SingletonMainBehaviourModule<CutsceneSoundsManager>
    {
        protected sealed override bool StartsActive()
        {
            return true;
        }

        protected sealed override void Do2_Awake()
        {
            base.RegisterGlobalSound("Sfx/Cutscene");
        }
    }
}
