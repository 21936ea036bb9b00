/*
 * A menu popup whose numeric id and string id both come from one serialized EGameMenuId value.
 */
namespace CraftingDead
{
  using SolvoTix;
  using UnityEngine;

  public class CMenuPopupCD : CMenuPopup
  {
    [SerializeField] private EGameMenuId Id;

    public override int GetMenuId()
    {
      return (int)Id;
    }

    public override string GetMenuString()
    {
      return Id.ToString();
    }
  }
}
