using UnityEngine;

namespace CraftingDead
{
    /// <summary>
    /// Animator trigger hashes shared by NPCs and hand weapons, and the bow's shooting state name.
    /// </summary>
    public static class Animations
    {
        public static readonly int Idle = Animator.StringToHash("Idle");
        public static readonly int Walk = Animator.StringToHash("Walk");
        public static readonly int Run = Animator.StringToHash("Run");
        public static readonly int Attack = Animator.StringToHash("Attack");
        public static readonly int Eat = Animator.StringToHash("Eat");
        public static readonly int Swing = Animator.StringToHash("Swing");
        public static readonly int Dig = Animator.StringToHash("Dig");
        public static readonly int StartShoot = Animator.StringToHash("StartShoot");
        /// <summary>
        /// Name of the state StartShoot leads to.
        /// </summary>
        public const string ShootState = "Shoot";
    }
}
