using System.Collections.Generic;

namespace SolvoTix
{
    /// <summary>
    /// An immutable pair. Two pairs with equal items are equal, so pairs work as set and
    /// dictionary keys.
    /// </summary>
    public class Tuple<T1, T2>
    {
        public T1 Item1 { get; private set; }
        public T2 Item2 { get; private set; }

        public Tuple(T1 pItem1, T2 pItem2)
        {
            Item1 = pItem1;
            Item2 = pItem2;
        }

        public override bool Equals(object pOther)
        {
            Tuple<T1, T2> other = pOther as Tuple<T1, T2>;
            return other != null
                && EqualityComparer<T1>.Default.Equals(Item1, other.Item1)
                && EqualityComparer<T2>.Default.Equals(Item2, other.Item2);
        }

        public override int GetHashCode()
        {
            return EqualityComparer<T1>.Default.GetHashCode(Item1) * 31 + EqualityComparer<T2>.Default.GetHashCode(Item2);
        }
    }
}
