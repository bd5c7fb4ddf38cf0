/*
 * Filters pointer-down events so subclasses receive only left-button presses made while the game
 * engine allows clicks, through the abstract OnClick hook.
 */
namespace Priravia.UI
{
    using UnityEngine;
    using UnityEngine.EventSystems;

    using Priravia.Engine.Core;
    using Priravia.Engine.Tools;
    using Priravia.Engine.Audio;

    public abstract class AbstractClickable : MonoBehaviour, IPointerDownHandler
    {
        public void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && Singleton<GameEngine>.Instance.CanClick)
            {
               OnClick(eventData);
            }
        }

        protected abstract void OnClick(PointerEventData eventData);
    }
}
