/*
 * A damage handler whose two Damage overloads do nothing, starting at short.MaxValue health, with
 * one shared instance in sharedInstance.
 */
namespace CraftingDead
{
    public class CDamageImmortalHandler : CDamageHandlerBase
    {
        protected CDamageImmortalHandler()
            : base(short.MaxValue, short.MaxValue)
        {
        }

        public static CDamageImmortalHandler sharedInstance = new CDamageImmortalHandler();

        public override void Damage(DamageInfo pDamageInfo)
        {
        }

        public override void Damage(int pRawDamage)
        {
        }
    }
}
