using System;

namespace SolvoTix
{
    /// <summary>
    /// A value made by its factory on first use and kept from then on; the factory runs once even
    /// when several threads ask at the same time.
    /// </summary>
    public class CLazy<T>
    {
        private readonly object sync = new object();
        private Func<T> factory;
        private T value;
        private volatile bool created;

        public CLazy(Func<T> pFactory)
        {
            factory = pFactory;
        }

        public T Value
        {
            get
            {
                if (!created)
                {
                    lock (sync)
                    {
                        if (!created)
                        {
                            value = factory();
                            factory = null;
                            created = true;
                        }
                    }
                }
                return value;
            }
        }
    }
}
