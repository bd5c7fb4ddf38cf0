/*
 * Level trigger whose cutscene triggers every object tagged World4Chain and shakes the main
 * camera, then ends at once without waiting.
 */
using System.Collections.Generic;
using Priravia.Behaviours.Simple;

namespace Priravia.Behaviours.Main
{
    public class BigChain : SpecialLevelTrigger
    {
        public const string WORLD_4_CHAIN = "World4Chain";

        protected sealed override IEnumerator<object> TriggerCutscene()
        {
            Triggerable.TriggerObjectsWithTags(WORLD_4_CHAIN);
            SingletonBehaviour<MainCamera>.Instance.Shake(1.5f, 1.0f, false);
            yield break;
        }
    }
}
