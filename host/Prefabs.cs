// The prefabs the scripts load from Resources, built in code from the project's own components; their art is a
// blank placeholder.
using System.Linq;
using CraftingDead;
using SolvoTix;
using SolvoTix.Audio;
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

        /// <summary>
        /// Prefabs that the scenes reference (Unity keeps them as assets; here they are registered under these paths).
        /// </summary>
        public const string Chunk = "Host/Chunk", Light = "Host/Light", Npc = "Host/Npc/", Arrow = "Host/Arrow",
            InventoryItem = "Host/InventoryItem", ArmorItem = "Host/ArmorItem", MeltingItem = "Host/MeltingItem";

        /// <summary>
        /// The NPC classes by type, as each NPC prefab carries its own.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<ENpcType, System.Type> npcClasses = new System.Collections.Generic.Dictionary<ENpcType, System.Type>
        {
            { ENpcType.Zombie, typeof(CEnemyNpc) },
            { ENpcType.Skeleton, typeof(CShootingEnemy) }
        };

        public static void Register()
        {
            foreach (var name in blockModels)
            {
                EngineHost.RegisterPrefab("Prefabs/" + name, () => BlockModel(name));
            }
            EngineHost.RegisterPrefab("Singletons/#CCraftingDead", Game);
            EngineHost.RegisterPrefab("Singletons/#CraftingDead.CGoogleAnalytics", Analytics);
            EngineHost.RegisterPrefab(Chunk, ChunkPiece);
            Item<CGameObjectArrow>(Arrow);
            Item<CInventoryItemComponent>(InventoryItem, true);
            Item<CArmorItemComponent>(ArmorItem, true);
            Item<CMeltingItemComponent>(MeltingItem, true);
            EngineHost.RegisterPrefab(Light, TorchLight);
            foreach (var npc in npcClasses)
            {
                EngineHost.RegisterPrefab(Npc + npc.Key, () => NpcBody(npc.Key, npc.Value));
            }
        }

        /// <summary>
        /// A prefab of one script and the blank parts it shows; a UI one (pUi) is a 75 px square
        /// with its background image.
        /// </summary>
        private static void Item<T>(string pPath, bool pUi = false) where T : Component
        {
            EngineHost.RegisterPrefab(pPath, () =>
            {
                var name = pPath.Substring(pPath.LastIndexOf('/') + 1);
                var item = pUi ? Parts.Add<UnityEngine.UI.Image>(name).gameObject : Parts.Add<T>(name).gameObject;
                if (pUi)
                {
                    item.AddComponent<T>();
                    ((RectTransform)item.transform).sizeDelta = new Vector2(75, 75);
                }
                Parts.Fill(item, false);
                return item;
            });
        }

        /// <summary>
        /// The game's singleton with the services it takes from its own object.
        /// </summary>
        private static GameObject Game()
        {
            var game = new GameObject("#CCraftingDead");
            game.AddComponent<CCraftingDead>();
            game.AddComponent<CGooglePlayInAppBilling>();
            game.AddComponent<CAdController>();
            game.AddComponent<CThreadController>();
            var sounds = game.AddComponent<CSoundManager>();
            Parts.Set(sounds, "clips", Sounds());
            // EMusic.None is silence: it has no music.
            Parts.Set(sounds, "musicClips", ((EMusic[])System.Enum.GetValues(typeof(EMusic))).Where(music => music != EMusic.None).Select(music =>
                (CAudioMusicClipBase)Sound(typeof(CAudioMusicClip), "music", music, "clip", Resources.Load<AudioClip>("Music/" + music))).ToArray());
            Parts.Fill(game, false);
            return game;
        }

        /// <summary>
        /// A sound asset for every sound of each category: the category's clip class and the enum of its ids.
        /// </summary>
        private static CAudioClipBase[] Sounds()
        {
            var sounds = new System.Collections.Generic.List<CAudioClipBase>();
            foreach (var category in new[] { (typeof(CPlayerSoundClip), typeof(EPlayerSound)), (typeof(CNpcSoundClip), typeof(ENpcType)),
                (typeof(CAmbientSoundClip), typeof(EAmbientSound)), (typeof(CWeaponSoundClip), typeof(EWeaponType)), (typeof(COthersSoundClip), typeof(EOthersSound)) })
            {
                foreach (var id in System.Enum.GetValues(category.Item2))
                {
                    var clip = Resources.Load<AudioClip>("Sounds/" + category.Item2.Name + "/" + id);
                    sounds.Add((CAudioClipBase)Sound(category.Item1, "soundType", id, "clips", new[] { clip }));
                }
            }
            return sounds.ToArray();
        }

        /// <summary>
        /// A sound or music asset of pClass with its id and its blank clip(s).
        /// </summary>
        private static ScriptableObject Sound(System.Type pClass, string pIdField, object pId, string pClipField, object pClip)
        {
            var sound = ScriptableObject.CreateInstance(pClass);
            Parts.Set(sound, pIdField, pId);
            Parts.Set(sound, pClipField, pClip);
            return sound;
        }

        private static GameObject Analytics()
        {
            var analytics = new GameObject("#CraftingDead.CGoogleAnalytics");
            analytics.AddComponent<GoogleAnalyticsV4>();
            analytics.AddComponent<CGoogleAnalytics>();
            return analytics;
        }

        /// <summary>
        /// A piece of the world: its blocks' mesh and collider on the Chunk layer.
        /// </summary>
        private static GameObject ChunkPiece()
        {
            var chunk = new GameObject("Chunk");
            chunk.layer = Layer.Chunk;
            chunk.AddComponent<MeshFilter>();
            chunk.AddComponent<MeshRenderer>();
            chunk.AddComponent<MeshCollider>();
            chunk.AddComponent<CChunk>();
            return chunk;
        }

        /// <summary>
        /// A torch's light, on the Light layer that the player's aim ignores.
        /// </summary>
        private static GameObject TorchLight()
        {
            var light = new GameObject("TorchLight");
            light.layer = Layer.Light;
            light.AddComponent<Light>();
            light.AddComponent<CObjectsPoolId>();
            return light;
        }

        /// <summary>
        /// An NPC of a type: its class, body, collider, animator and model, with the values its inspector holds.
        /// </summary>
        private static GameObject NpcBody(ENpcType pType, System.Type pClass)
        {
            var npc = new GameObject(pType.ToString());
            npc.layer = Layer.NPC;
            npc.AddComponent<CNpcPoolId>();
            npc.AddComponent<Rigidbody>();
            npc.AddComponent<Animator>();
            var collider = npc.AddComponent<BoxCollider>();
            collider.size = new Vector3(0.8f, 1.8f, 0.8f);
            collider.center = new Vector3(0, 0.9f, 0);
            var model = new GameObject("Model");
            model.transform.SetParent(npc.transform, false);
            var script = (CNpcBase)npc.AddComponent(pClass);
            script.mainCollider = collider;
            script.size = new CPosition3(1, 2, 1);
            script.raycastPivot = new Vector3(0, 0.5f, 0);
            var renderer = model.AddComponent<MeshRenderer>();
            renderer.sharedMaterial = Resources.Load<Material>("Materials/" + pType);
            Parts.Set(script, "meshRenderer", renderer);
            Parts.Set(script, "npcType", pType);
            Parts.Set(script, "maxHealth", (short)100);
            Parts.Set(script, "walkMovement", 0.03f);
            Parts.Set(script, "runMovement", 0.06f);
            Parts.Set(script, "baseSpeedAnim", 1f);
            Parts.Set(script, "runningSpeedAnim", 1f);
            Parts.Set(script, "jumpSpeed", 5f);
            Parts.Fill(npc, false);
            return npc;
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
