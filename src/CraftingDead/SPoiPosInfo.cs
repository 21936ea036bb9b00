namespace CraftingDead
{
    /// <summary>
    /// Ground extent of a placed point of interest: the lowest and highest (x, z) offsets from
    /// its position, both inclusive.
    /// </summary>
    public struct SPoiPosInfo
    {
        /// <summary>
        /// No extent: both corners at the position itself.
        /// </summary>
        public static readonly SPoiPosInfo empty = new SPoiPosInfo(CPosition2.zero, CPosition2.zero);

        public CPosition2 limitMin;
        public CPosition2 limitMax;

        public SPoiPosInfo(CPosition2 pLimitMin, CPosition2 pLimitMax)
        {
            limitMin = pLimitMin;
            limitMax = pLimitMax;
        }
    }
}
