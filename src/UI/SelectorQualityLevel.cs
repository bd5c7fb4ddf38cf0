/*
 * Selector for Unity's quality level. It shows the current level's name from QualitySettings.names
 * as a translation key and steps the level up or down.
 */
using UnityEngine;

namespace Priravia.UI
{
    public class SelectorQualityLevel : Selector
    {
        protected sealed override string StringValue()
        {
            return QualitySettings.names[QualitySettings.GetQualityLevel()];
        }

        protected sealed override bool TranslateValue()
        {
            return true;
        }

        protected sealed override void SelectNext()
        {
            QualitySettings.IncreaseLevel(true);
        }

        protected sealed override void SelectPrevious()
        {
            QualitySettings.DecreaseLevel(true);
        }
    }
}
