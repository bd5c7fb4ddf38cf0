namespace Priravia.Behaviours.Main
{
    /// <summary>
    /// A boolean that remembers the value it had before its last assignment, so a caller can tell
    /// whether that assignment changed it. Reads as a plain bool.
    /// </summary>
    public class BooleanMemory
    {
        private bool value;
        private bool previousValue;

        public bool Value
        {
            get { return value; }
            set
            {
                previousValue = this.value;
                this.value = value;
            }
        }

        /// <summary>
        /// True when the last assignment changed the value; it stays so until the next assignment.
        /// </summary>
        public bool Changed
        {
            get { return value != previousValue; }
        }

        public bool JustGotTrue
        {
            get { return value && !previousValue; }
        }

        public bool JustGotFalse
        {
            get { return !value && previousValue; }
        }

        public static implicit operator bool(BooleanMemory memory)
        {
            return memory.value;
        }
    }
}
