/*
 * Lets a component react to the selection of the SelectableButton on the same object. Awake
 * registers OnButtonSelectionChanged on its Selected observable, and Selected reads the current
 * value.
 */
using Priravia.Engine.Core;
using UnityEngine;

namespace Priravia.UI
{
    [RequireComponent(typeof(SelectableButton))]
    public abstract class ButtonSelectionModule : MonoBehaviour
    {
        private Observable<bool> observableSelect;

        protected bool Selected { get { return this.observableSelect; } }

        protected void Awake()
        {
            this.observableSelect = this.GetComponent<SelectableButton>().Selected.Register(this.OnButtonSelectionChanged);
        }

        protected abstract void OnButtonSelectionChanged();
    }
}
