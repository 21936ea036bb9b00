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

        /// <summary>
        /// The optional second argument, kept as given. No code reads it: every object that
        /// Instance makes is kept across scenes whatever its value.
        /// </summary>
        public bool flag { get; private set; }

        public CSingletonAttribute(string pResourcesPath)
            : this(pResourcesPath, false)
        {
        }

        public CSingletonAttribute(string pResourcesPath, bool pFlag)
        {
            resourcesPath = pResourcesPath;
            flag = pFlag;
        }
    }
}
