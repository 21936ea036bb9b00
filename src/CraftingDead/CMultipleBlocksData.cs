namespace CraftingDead
{
    /// <summary>
    /// Link of one part of an object that spans several blocks (door, bed, flag): the first part
    /// and the next part in the chain.
    /// </summary>
    public class CMultipleBlocksData
    {
        public CBlock parentBlock;
        public CBlock nextBlock;

        public CMultipleBlocksData(CBlock pParentBlock, CBlock pNextBlock)
        {
            parentBlock = pParentBlock;
            nextBlock = pNextBlock;
        }
    }
}
