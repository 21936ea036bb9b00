using System.Text;

namespace SolvoTix
{
    /// <summary>
    /// Joins parts into one string through a single reused StringBuilder, so building a text does
    /// not allocate intermediate strings. Calls from several threads take turns.
    /// </summary>
    public class CStringBuilder
    {
        public static readonly CStringBuilder Instance = new CStringBuilder();

        private readonly StringBuilder builder = new StringBuilder(256);

        /// <summary>
        /// Concatenates the parts' texts in order; a null part adds nothing.
        /// Example: ("chunk_", 1, ",", 2) gives "chunk_1,2".
        /// </summary>
        public string ToString(params object[] pParts)
        {
            lock (builder)
            {
                builder.Length = 0;
                if (pParts != null)
                {
                    for (int i = 0; i < pParts.Length; i++)
                    {
                        builder.Append(pParts[i]);
                    }
                }
                return builder.ToString();
            }
        }
    }
}
