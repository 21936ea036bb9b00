/*
 * Rebuilds information from saved world data. FixBeds lists the world position of every saved bed
 * block. FixGeneratorStatus builds a status list for one chunk column of a save, indexed by
 * vertical chunk index.
 */
namespace CraftingDead
{
  using System.Collections.Generic;
  /// <summary>
  /// Class to fix bugs in saves
  /// </summary>
  public class CWorldFixer
  {
    private CWorld world;

    public CWorldFixer(CWorld pWorld)
    {
      this.world = pWorld;
    }

    public List<CPosition3> FixBeds()
    {
      List<CPosition3> res = new List<CPosition3>();
      var savedChunks = this.world.GetSavedChunks();
      foreach (var item in savedChunks)
      {
        CSerializedChunk chunk = item.Value;
        // v and k are parallel lists. Entry j gives a block's type in v and, in k, an offset that
        // is added to the chunk's key to get the position.
        for (int i = chunk.v.Count, j = 0; j < i; j++)
        {
          if (chunk.v[j].t == EBlockType.Bed)
            res.Add(item.Key + chunk.k[j]);
        }
      }
      return res;
    }

    public List<GeneratorStatus> FixGeneratorStatus(CSerializedWorld pSave, int pIndex)
    {
      var statuses = new List<GeneratorStatus>();
      // Saves of version 6 and later keep one bit per vertical chunk index, and a set bit marks
      // Generated. Older saves derive the status from each saved chunk's p flag instead, with
      // index = y / chunkSize. Example: y 48 with chunkSize 16 gives index 3.
      if (pSave.version >= 6)
      {
        CBitField64 field = (CBitField64)pSave.map2D_chunkBitArray[pIndex];

        //upraveno protoze je bude spadat na out of range exception
        for (int bit = 0; bit < 32; bit++)
        {
          if (field.GetBit(bit))
            CUtility.SafeSet(statuses, bit, GeneratorStatus.Generated);
        }
      }
      else
      {
        CPosition2 chunkPos = pSave.map2D[pIndex] * world.chunkSize;
        var chunksInColumn = world.GetSavedChunks(chunkPos);
        foreach (var item in chunksInColumn)
        {
          int generatorIndex = item.Key.y / world.chunkSize;
          GeneratorStatus status = item.Value.p ? GeneratorStatus.Generated : GeneratorStatus.NeedsToGenerate;
          CUtility.SafeSet(statuses, generatorIndex, status);
        }
      }
      return statuses;
    }
  }
}
