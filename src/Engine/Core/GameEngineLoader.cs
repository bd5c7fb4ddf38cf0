/*
 * A scene component that holds inspector flags, grouped by `Header` sections, for the game's run
 * modes. On its `Do1_Awake` it reads the `GameEngine` singleton and logs a warning if that
 * instance comes back null. The class is a `SingletonBehaviour`, so other code can reach these
 * flags through its single instance.
 */
using Priravia.Behaviours.Simple;
using Priravia.Engine.Tools;
using UnityEngine;

namespace Priravia.Engine.Core
{
    public class GameEngineLoader : SingletonBehaviour<GameEngineLoader>
    {
        [Header("Important")]
        public bool isDemo;
        public bool isPreview;

        [Header("Show Mode")]
        public bool disableQuit;
        public bool disableSteam;
        public bool priraviaTable;
        public bool levelSelectionStartsAtLvl1;
        public bool alwaysDisplayControllerShortcuts;
        
        [Header("Editor Only")]
        public bool testIsOnMobile;

        [Header("Editor Only - Caution with achievements!")]
        public bool allowSteamInEditor;
        public bool dontPauseInEditor = true;

        /// <summary>
        /// Sealed, so subclasses cannot replace this engine check. Only a warning is logged, and
        /// awakening carries on even when the engine is null.
        /// </summary>
        protected sealed override void Do1_Awake()
        {
            if (Singleton<GameEngine>.Instance == null)
            {
                Debug.LogWarning("Coundn't load GameEngine! Is the game quitting?");
            }
        }
    }
}
