/*
 * Fills the level-selection panel from a Level and its saved DifficultyData: chapter and level
 * labels, best time, target time, two completion checkboxes, the secret-star icon and, when
 * linked, the world's star count. Texts with two parts receive the second value through slot 1 of
 * SetText.
 */
using UnityEngine;
using Priravia.Engine.Core; // Level
using Priravia.Engine.Save; // DifficultyData
using Priravia.Engine.Tools; // Singleton
using Priravia.UI; // PlacedUpdatableText, AnimatedUiImage
using Priravia.Behaviours.Fading; // CanvasGroupFade

namespace Priravia.Behaviours.Simple
{
    public class LevelSelectionManager : SingletonBehaviour<LevelSelectionManager>
    {
        // Links
        [SerializeField]
        private PlacedUpdatableText chapterText = null;
        [SerializeField]
        private PlacedUpdatableText levelText = null;
        [SerializeField]
        private PlacedUpdatableText starsText = null;
        [SerializeField]
        private PlacedUpdatableText bestTimeText = null;
        [SerializeField]
        private PlacedUpdatableText targetTimeText = null;
        [SerializeField]
        private AnimatedUiImage timeCheckbox = null;
        [SerializeField]
        private AnimatedUiImage challengeCheckbox = null;
        [SerializeField]
        private CanvasGroupFade secretStarCanvasFade = null;


        public void UpdateLevelUI(Level level)
        {
            DifficultyData dd = level.SaveData;
            // Slot 0 gets the world number and slot 1 the chapter name, both in the same text.
            chapterText.TextController.SetText(level.WorldNo.ToString());
            chapterText.TextController.SetText(level.ChapterName, 1);
            levelText.TextController.SetText(level.ZoneName);
            levelText.TextController.SetText(level.NumerInZone, 1);
            // A negative best time means there is no record, so -1 shows the placeholder instead
            // of a formatted time.
            bestTimeText.TextController.SetText(dd.bestTime < 0 ? "--:--.--" : dd.bestTime.ToMinSecMil());
            // The target time follows the engine's HardcoreMode flag, choosing the hardcore or the
            // normal limit.
            targetTimeText.TextController.SetText(Singleton<Priravia.Engine.Core.GameEngine>.Instance.HardcoreMode ? level.ScoreSettings.HardcoreTimeLimit.ToMinSecMil() : level.ScoreSettings.NormalTimeLimit.ToMinSecMil());
            timeCheckbox.CurrentAnimation.Value = dd.timeAttackComplete ? "Checked" : "Unchecked";
            challengeCheckbox.CurrentAnimation.Value = dd.chalengeComplete ? "Checked" : "Unchecked";
            // The star shows only when the level has a secret star and the save records it as
            // collected; otherwise it is hidden.
            if (level.ScoreSettings.SecretStar && dd.collectablePickedUp)
                secretStarCanvasFade.SetCurrentValueToMax();
            else
                secretStarCanvasFade.SetCurrentValueToMin();
            // starsText is the only link checked for null; every other field must be assigned in
            // the inspector.
            if (starsText != null)
            {
                starsText.TextController.SetText(level.World.CurrentSecretStars.ToString());
                starsText.TextController.SetText(level.World.MaxSecretStars.ToString(), 1);
            }
        }

    } // LevelSelectionManager

} // Priravia.Behaviours.Simple
