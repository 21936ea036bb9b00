using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// Board for all live coroutines which life is not bounded to any live object.
    /// </summary>
    public class CLiveCoroutines : CMonoBehaviour
    {
    }
}
