/*
 * Builds two TimelineWraper objects for one player, from the children named "LightOrb" and
 * "ShadowOrb". Each one uses parameter index 1 of that child's TimelineComponent. Event names
 * embed the player index, so index 2 gives "Sfx/Player2/Light" and "Sfx/Player2/Shadow". Pause and
 * Unpause forward to both wrappers in the same order.
 */
using Fabric.TimelineComponent;
using UnityEngine;

namespace Priravia.Engine.Tools
{
    public class PlayerSoundTimelines
    {
        /// <summary>
        /// Both wrappers share this seek speed, which StartTimeline writes back into the parameter.
        /// </summary>
        private const float SEEK_SPEED = 0.108f;

        public TimelineWraper LightTimeline { get; private set; }

        public TimelineWraper ShadowTimeline { get; private set; }

        public PlayerSoundTimelines(int playerIndex, Transform transform)
        {
            LightTimeline = new TimelineWraper(
                transform
                    .GetChildWithName("LightOrb")
                    .GetComponent<TimelineComponent>()
                    .GetParameterByIndex(1),
                "Sfx/Player" + playerIndex + "/Light",
                SEEK_SPEED
            );

            ShadowTimeline = new TimelineWraper(
                transform
                    .GetChildWithName("ShadowOrb")
                    .GetComponent<TimelineComponent>()
                    .GetParameterByIndex(1),
                "Sfx/Player" + playerIndex + "/Shadow",
                SEEK_SPEED
            );
        }

        public void Pause()
        {
            LightTimeline.Pause();
            ShadowTimeline.Pause();
        }

        public void Unpause()
        {
            LightTimeline.Unpause();
            ShadowTimeline.Unpause();
        }
    }
}
