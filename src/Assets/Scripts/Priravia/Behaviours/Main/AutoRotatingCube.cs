/*
 * Picks the rotating cube's sound from its period. A period outside the allowed set falls back to
 * the first entry, 2 seconds.
 */
using Priravia.Engine.Tools;
using System.Globalization;
using System.Linq;

namespace Assets.Scripts.Priravia.Behaviours.Main
{
    public class AutoRotatingCube : global::Priravia.Behaviours.Main.AbstractAutoRotatingObject
    {
        private static readonly float[] possiblePeriods = { 2f, 1f, 2.2f, 3f };
        private string sound;

        public sealed override string Sound
        {
            get { return sound; }
        }

        /// <summary>
        /// The base Do1_Awake calls this before RegisterSelfSound(Sound), so the sound field is set
        /// before it is registered.
        /// </summary>
        protected sealed override void Do2_Awake()
        {
            float period = Period;

            if (!possiblePeriods.Contains(period))
                period = possiblePeriods[0];

            // Invariant culture keeps the decimal point in every locale, so 2.2 gives
            // "RotatingCubeAuto2.2" and 2 gives "RotatingCubeAuto2".
            sound = "Sfx/Mechanisms/RotatingCubeAuto" + period.ToString(CultureInfo.InvariantCulture);
        }
    }
}
