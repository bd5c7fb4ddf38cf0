/*
 * Picks the hidden rotating cube's sound event from its rotation period, so each allowed period
 * plays its own sound.
 */
using System;
using System.Globalization;
using Priravia.Behaviours.Main;
using Priravia.Engine.Tools;

namespace Assets.Scripts.Priravia.Behaviours.Main
{
    public class HiddenAutoRotatingCube : AbstractAutoRotatingObject
    {
        private static readonly float[] possiblePeriods = new [] { 2f, 1.5f, 2.5f };
        private string sound;

        public sealed override string Sound {
            get { return sound; }
        }

        protected sealed override void Do2_Awake()
        {
            var period = Period;
            // A period outside {2, 1.5, 2.5} falls back to 2. Invariant culture keeps a dot in the
            // name, so 1.5 gives RotatingCubeAutoHidden1.5.
            if (!possiblePeriods.Contains(period))
                period = possiblePeriods[0];
            sound = "Sfx/Mechanisms/RotatingCubeAutoHidden" + period.ToString(CultureInfo.InvariantCulture);
        }
    }
}
