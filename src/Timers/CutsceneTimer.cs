/*
 * Timer measured against the engine's CutsceneTime value instead of another clock; its default
 * duration is one second.
 */
using Priravia.Engine.Core;
using Priravia.Engine.Tools;

namespace Priravia.Timers
{
    public class CutsceneTimer : Timer
    {
        public CutsceneTimer(float duration = 1f) : base(duration) { }

        public sealed override float CurrentTime
        {
            get
            {
                return Singleton<GameEngine>.Instance.CutsceneTime;
            }
        }
    }
}
