/*
 * Timer measured against the engine's NormaTime value; its default duration is one second.
 */
using Priravia.Engine.Core;
using Priravia.Engine.Tools;

namespace Priravia.Timers
{
    public class NormalTimer : Timer
    {
        public NormalTimer(float duration = 1f) : base(duration) { }

        public sealed override float CurrentTime
        {
            get
            {
                return Singleton<GameEngine>.Instance.NormaTime;
            }
        }
    }
}
