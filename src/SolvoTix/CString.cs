namespace SolvoTix
{
    /// <summary>
    /// Cached number texts, so a clock can be shown without formatting every frame.
    /// </summary>
    public static class CString
    {
        /// <summary>
        /// The numbers 0 to 99 as two digits: NUMBER[7] is "07", NUMBER[42] is "42".
        /// </summary>
        public static readonly string[] NUMBER = CreateNumbers(100);

        private static string[] CreateNumbers(int pCount)
        {
            string[] numbers = new string[pCount];
            for (int i = 0; i < pCount; i++)
            {
                numbers[i] = i.ToString("00");
            }
            return numbers;
        }
    }
}
