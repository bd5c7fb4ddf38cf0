/*
 * Catches left clicks that reach it and reports the pointer's horizontal screen position to the
 * current layout as a click not on a button.
 */
namespace Priravia.UI
{
    using UnityEngine;
    using UnityEngine.EventSystems;

    using Priravia.Engine.Core;
    using Priravia.Engine.Tools;
    using InControl;

    public class ClickInterceptor : AbstractClickable
    {
        protected override void OnClick(PointerEventData eventData)
        {
            Singleton<GameEngine>.Instance.CurrentLayout.ClickedNotOnButton(eventData.position.x);
        }
    }
}
