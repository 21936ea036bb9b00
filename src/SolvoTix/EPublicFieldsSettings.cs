namespace SolvoTix
{
    /// <summary>
    /// Whether CAssert.AutoCheck checks public fields as well as [SerializeField] ones.
    /// </summary>
    public enum EPublicFieldsSettings
    {
        /// <summary>
        /// Only fields marked [SerializeField].
        /// </summary>
        Ignore,
        /// <summary>
        /// Also every public field that Unity serialises.
        /// </summary>
        All
    }
}
