using System;
using System.Collections.Generic;

namespace CraftingDead
{
    /// <summary>
    /// One column's generator statuses, bottom chunk first. A wrapper because JsonUtility cannot
    /// save a list of lists.
    /// </summary>
    [Serializable]
    public class CSerializedList
    {
        public List<GeneratorStatus> s;
    }
}
