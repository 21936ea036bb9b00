// The prefabs the scripts load from Resources, built in code from the project's own components; their art is a
// blank placeholder.
using CraftingDead;
using UnityEngine;

namespace CraftingDeadHost
{
    public static class Prefabs
    {
        /// <summary>
        /// The block models that the block table loads as "Prefabs/NAME".
        /// </summary>
        public static readonly string[] blockModels =
        {
            "Axe", "Bed", "Bow", "Door", "Fence01a", "Fence01b", "Fence01c", "Fence01d", "Fence01e", "Fence01f",
            "Flag", "Hammer", "Knife", "PickAxe", "Shovel", "Spear", "Spikes", "Sword", "Table", "Torch"
        };

        public static void Register()
        {
            foreach (var name in blockModels)
            {
                EngineHost.RegisterPrefab("Prefabs/" + name, () => BlockModel(name));
            }
        }

        /// <summary>
        /// A model component over one child mesh; a door turns on its hinge, so it has the door's component.
        /// </summary>
        private static GameObject BlockModel(string pName)
        {
            var model = new GameObject(pName);
            if (pName == "Door")
            {
                model.AddComponent<CGameObjectDoor>();
            }
            else
            {
                model.AddComponent<CGameObjectComponent>();
            }
            var part = new GameObject("Model");
            part.transform.SetParent(model.transform, false);
            part.AddComponent<MeshFilter>().sharedMesh = Resources.Load<Mesh>("Models/" + pName);
            part.AddComponent<MeshRenderer>();
            return model;
        }
    }
}
