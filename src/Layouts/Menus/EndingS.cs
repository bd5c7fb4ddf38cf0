/*
 * Ending scene that, when its script is initialized, finds one sprite-opacity fade and two
 * light-intensity fades under the ending scene's Content object and sets all three to their
 * minimum. The first end script brings Kora back to a neutral pose by stopping its variations and
 * spin and rotating it to angle 0. It waits for that rotation, sends Kora to its ending sit and
 * waits for it, then fades the three effects in over two seconds. The second end script fades them
 * out again. Both scripts wait only on the first fade, relying on all three sharing the same
 * duration.
 */
using System.Collections.Generic;
using UnityEngine;

using Priravia.Behaviours.Fading;
using Priravia.Behaviours.Simple;
using Priravia.Engine.Tools;

namespace Priravia.Layouts.Menus
{
    public class EndingS : Ending
    {
        private const float LIGHT_FADE_TIME = 2f;
        private const float LIGHT_WAIT_TIME = 2f;

        private AbstractFloatFade[] lightFades;

        public EndingS() : base("Ending S") { }

        protected sealed override void InitScript()
        {
            Transform content = MapedBehaviour<string, AreaMarker>.Get("EndingScene").transform.GetChildWithName("Content");
            this.lightFades = new AbstractFloatFade[]
            {
                content.GetChildWithName("LightEffect").GetComponent<SpriteOpacityFade>(),
                content.GetChildWithName("Point light (1)").GetComponent<LightIntensityFade>(),
                content.GetChildWithName("Point light (2)").GetComponent<LightIntensityFade>(),
            };

            foreach (AbstractFloatFade fade in this.lightFades)
            {
                fade.SetCurrentValueToMin();
            }
        }

        protected sealed override void Do2_OnLayoutEnd()
        {
            // Drops the fade references when the layout ends, so the end scripts need InitScript
            // to have run again before they are used.
            this.lightFades = null;
        }

        protected sealed override IEnumerable<object> EndScript1()
        {
            Kora.SuperHorizontalVar.StopVariationAndResetValue();
            Kora.SuperVerticalVar.StopVariationAndResetValue();
            Kora.RotateInfinite.StopRotate();
            Kora.RotateTo.NormalizeAngle();
            Kora.RotateTo.RotateToward(0f);

            // WaitWhile re-checks IsActive every frame and resumes the script once the rotation
            // reports inactive, so Kora only sits after facing angle 0.
            yield return new WaitWhile(Kora.RotateTo.IsActive);

            Kora.GoEndingSit();

            yield return new WaitUntil(Kora.IsEndingSit);

            foreach (AbstractFloatFade fade in this.lightFades)
            {
                fade.FadeIn(LIGHT_FADE_TIME);
            }

            yield return new WaitWhile(this.lightFades[0].IsFading);
        }

        protected sealed override IEnumerable<object> EndScript2()
        {
            foreach (AbstractFloatFade fade in this.lightFades)
            {
                fade.FadeOut(LIGHT_FADE_TIME);
            }

            yield return new WaitWhile(this.lightFades[0].IsFading);
        }
    }
}
