/*
 * Rebroadcasts changes of the language option to its own LangChanged listeners. It subscribes in
 * Awake and unsubscribes in OnDestroy, so no handler outlives the object.
 */
using Priravia.Engine.Core;
using Priravia.Engine.Options;

namespace Priravia.Behaviours.Simple
{
    public class LangUpdateManager : TmpSingleton<LangUpdateManager>
    {
        public GameEngineAction LangChanged;

        private void OnLangChanged()
        {
            // Invoking a delegate with no subscribers would throw, hence the null check.
            if (LangChanged == null)
                return;
            else
                LangChanged();
        }

        #region Mono

        protected void Awake()
        {
            Option<Lang>.ValueChanged += OnLangChanged;
        }

        protected void OnDestroy()
        {
            Option<Lang>.ValueChanged -= OnLangChanged;
        }

        #endregion

    }

} // Priravia.Behaviours.Simple
