/*
 * Checkbox row for one volume setting chosen by the subclass. The check state maps to the
 * setting's Active flag, left and right navigation step the volume, and a child VolumeSlideBar
 * lets the user drag it. Each change marks OptionsData as changed, and volume changes also refresh
 * the percentage text.
 */
using Priravia.Engine.Save;
using Priravia.Engine.Tools;
using Priravia.Engine.Volume;
using UnityEngine;
using UnityEngine.UI;

namespace Priravia.UI
{
    public abstract class VolumeController : CheckBox
    {
        private VolumeSetting volumeSetting;
        private VolumeSlideBar slideBar;
        private SelectableTextController percentageText;

        protected override bool Checked
        {
            get
            {
                return this.volumeSetting.Active;
            }

            set
            {
                this.volumeSetting.Active = value;
                SimpleManualSingleton<OptionsData>.Instance.SetChanged();
            }
        }

        public int Percentage
        {
            get
            {
                return this.volumeSetting.Volume;
            }

            // The slide bar sets this while dragging and moves its own cursor, so this setter does
            // not call SetPercentage.
            set
            {
                this.volumeSetting.Volume = value;
                this.UpdatePercentageText();
                SimpleManualSingleton<OptionsData>.Instance.SetChanged();
            }
        }

        protected sealed override void Do1_Awake()
        {
            // The setting must be fetched first because every later step reads it.
            this.volumeSetting = this.GetVolumeSetting();
            this.slideBar = this.transform.GetChildWithName("SlideBar").GetComponent<VolumeSlideBar>();
            this.percentageText = new SelectableTextController(this.GetChildWithName("PercentageText").GetComponent<Text>(), new TextExpression(string.Empty, false), this.Selected);

            this.UpdatePercentageText();
            this.slideBar.SetPercentage(this.volumeSetting.Volume);
        }

        public sealed override void Do1_Navigate(Priravia.Engine.Core.Direction direction)
        {
            // While the bar is dragged its Update sets the volume every frame, so navigation is
            // ignored then.
            if (!this.slideBar.Touching)
            {
                if (direction == Priravia.Engine.Core.Direction.Right)
                {
                    this.volumeSetting.Volume += this.GetIncrement();
                    this.UpdatePercentageText();
                    this.slideBar.SetPercentage(this.volumeSetting.Volume);

                    SimpleManualSingleton<OptionsData>.Instance.SetChanged();
                }
                else if (direction == Priravia.Engine.Core.Direction.Left)
                {
                    this.volumeSetting.Volume -= this.GetIncrement();
                    this.UpdatePercentageText();
                    this.slideBar.SetPercentage(this.volumeSetting.Volume);

                    SimpleManualSingleton<OptionsData>.Instance.SetChanged();
                }
            }
        }

        protected abstract VolumeSetting GetVolumeSetting();

        private void UpdatePercentageText()
        {
            this.percentageText.SetText(this.volumeSetting.Volume + "%");
        }

        private int GetIncrement()
        {
            // The step is ceil(ActivationCount × 0.25) clamped to 1..5. Counts up to 4 give 1, a
            // count of 6 gives ceil(1.5) = 2, and counts of 17 or more give 5.
            return Mathf.Clamp(Mathf.CeilToInt(SimpleManualSingleton<Priravia.Engine.Control.ControlManager>.Instance.NavigationManager.ActivationCount * 0.25f), 1, 5);
        }
    }
}
