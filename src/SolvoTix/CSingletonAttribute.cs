using System;

namespace SolvoTix
{
    /// <summary>
    /// Names the Resources prefab that CSingleton clones when no instance of the class exists yet.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class CSingletonAttribute : Attribute
    {
        /// <summary>
        /// Resources path of the prefab, without an extension.
        /// </summary>
        public string resourcesPath { get; private set; }

        public CSingletonAttribute(string pResourcesPath)
            : this(pResourcesPath, false)
        {
        }

        /// <summary>
        /// pFlag is not used: every object that Instance makes is kept across scenes whatever its
        /// value.
        /// </summary>
        public CSingletonAttribute(string pResourcesPath, bool pFlag)
        {
            resourcesPath = pResourcesPath;
        }
    }
}
