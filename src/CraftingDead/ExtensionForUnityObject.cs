namespace CraftingDead
{
    /// <summary>
    /// Null test for Unity objects that follows Unity's own comparison, so a destroyed object
    /// counts as null too.
    /// </summary>
    public static class ExtensionForUnityObject
    {
        public static bool IsNotNull(this UnityEngine.Object pObject)
        {
            return pObject != null;
        }
    }
}
