namespace CraftingDead
{
    /// <summary>
    /// An item that is never built (food, craft items, armour), shown in the hand as two crossed
    /// quads of its texture. It has no colliders and counts as see-through, so its diagonal faces
    /// are drawn.
    /// </summary>
    public sealed class C1BillboardBlockData : C1DiagonalTexturesBlockData
    {
        public C1BillboardBlockData(CPosition2 pTexPos, CPosition2 pSpritePos, int pMaxHealth, float pRange, EBlockCategory pCategory)
            : base(pTexPos, pSpritePos, new SBlockInfo((short)pMaxHealth, false, true, false, true, false, pRange, false))
        {
            category = pCategory;
        }
    }
}
