namespace SolvoTix
{
    /// <summary>
    /// What CAssert.AutoCheck looks at in each checked field.
    /// </summary>
    public enum EObjectsToCheck
    {
        /// <summary>
        /// Single object references.
        /// </summary>
        References,
        /// <summary>
        /// Single references and every element of arrays and lists of objects.
        /// </summary>
        All
    }
}
