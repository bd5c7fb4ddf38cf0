/*
 * Timer measured against the engine's PauseTime value; its default duration is one second.
 */
using Priravia.Engine.Core;
using Priravia.Engine.Tools;

namespace Priravia.Timers
{
    public class PauseTimer : Timer
    {
        public PauseTimer(float duration = 1f) : base(duration) { }

        public sealed override float CurrentTime
        {
            get
            {
                return Singleton<GameEngine>.Instance.PauseTime;
            }
        }
    }
}
