namespace Priravia.Behaviours.Main
{
    /// <summary>
    /// Remembers whether an event has happened, so a coroutine can wait on it with
    /// WaitUntil(DidHappen) while an event handler calls HappensNow.
    /// </summary>
    public class EventWait
    {
        private bool happened;

        public void HappensNow()
        {
            happened = true;
        }

        public bool DidHappen()
        {
            return happened;
        }
    }
}
