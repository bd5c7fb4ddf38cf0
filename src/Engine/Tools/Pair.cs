/*
 * A mutable pair whose two fields can have unrelated types. The parameterless constructor leaves
 * both at their defaults.
 */
namespace Priravia.Engine.Tools
{
    public class Pair<T1, T2>
    {
        public T1 fst;
        public T2 snd;

        public Pair()
        { }

        public Pair(T1 fst, T2 sec)
        {
            this.fst = fst;
            this.snd = sec;
        }
    }
}
