using System;

namespace SolvoTix
{
    /// <summary>
    /// Marks a field that may stay unassigned, so CAssert.AutoCheck does not report it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class CanBeNullAttribute : Attribute
    {
    }
}
