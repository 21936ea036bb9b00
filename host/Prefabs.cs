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
            InventoryItem = "Host/InventoryItem", ArmorItem = "Host/ArmorItem", MeltingItem = "Host/MeltingItem",
            CraftingItem = "Host/CraftingItem";

        /// <summary>
        /// The NPC classes by type, as each NPC prefab carries its own.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<ENpcType, System.Type> npcClasses = new System.Collections.Generic.Dictionary<ENpcType, System.Type>
        {
            { ENpcType.Zombie, typeof(CEnemyNpc) },
            { ENpcType.Skeleton, typeof(CShootingEnemy) },
            { ENpcType.Chicken, typeof(CChicken) },
            { ENpcType.Bee, typeof(CBee) }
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
            Item<CCraftingItemComponent>(CraftingItem, true);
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
        /// Its attack clip loops, and its animation event (OnAttackAnimation) is how it deals damage.
        /// </summary>
        private static GameObject NpcBody(ENpcType pType, System.Type pClass)
        {
            bool small = pType == ENpcType.Chicken || pType == ENpcType.Bee;
            var bodySize = small ? new Vector3(0.5f, 0.6f, 0.5f) : new Vector3(0.8f, 1.8f, 0.8f);
            var npc = new GameObject(pType.ToString());
            npc.layer = Layer.NPC;
            npc.tag = "NPC";
            npc.AddComponent<CNpcPoolId>();
            // The scripts decay a knockback by multiplying it with the drag each step.
            npc.AddComponent<Rigidbody>().drag = 0.9f;
            var animator = npc.AddComponent<Animator>();
            var collider = npc.AddComponent<BoxCollider>();
            collider.size = bodySize;
            collider.center = new Vector3(0, bodySize.y / 2, 0);
            var model = new GameObject("Model");
            model.transform.SetParent(npc.transform, false);
            var script = (CNpcBase)npc.AddComponent(pClass);
            script.mainCollider = collider;
            // Rays at the feet, a block up and two up (a chicken turns from what it cannot jump on); a bee has one row.
            script.size = new CPosition3(1, pType == ENpcType.Bee ? 1 : 2, 1);
            script.raycastPivot = new Vector3(0, small ? 0.3f : 0.5f, bodySize.z / 2);
            var renderer = model.AddComponent<MeshRenderer>();
            renderer.sharedMaterial = Resources.Load<Material>("Materials/" + pType);
            Parts.Set(script, "meshRenderer", renderer);
            Parts.Set(script, "npcType", pType);
            Parts.Set(script, "movingType", pType == ENpcType.Bee ? EMovingType.Flying : pType == ENpcType.Chicken ? EMovingType.FourLegs : EMovingType.TwoLegs);
            Parts.Set(script, "maxHealth", (short)(pType == ENpcType.Zombie ? 20 : pType == ENpcType.Skeleton ? 16 : pType == ENpcType.Chicken ? 6 : 4));
            Parts.Set(script, "armor", (short)(pType == ENpcType.Zombie ? 10 : 0));
            Parts.Set(script, "walkMovement", pType == ENpcType.Chicken ? 0.02f : 0.03f);
            Parts.Set(script, "runMovement", pType == ENpcType.Skeleton || pType == ENpcType.Chicken ? 0.05f : 0.06f);
            Parts.Set(script, "baseSpeedAnim", 1f);
            Parts.Set(script, "runningSpeedAnim", 1f);
            // A jump lifts the body over a step of one block.
            Parts.Set(script, "jumpSpeed", 1.2f);
            Parts.Set(script, "soundTimer", new RangedFloat { minValue = 10f, maxValue = 30f });
            Parts.Set(script, "rewards", NpcRewards(pType));
            var enemy = script as CEnemyNpc;
            if (enemy != null)
            {
                bool shoots = pType == ENpcType.Skeleton;
                Parts.Set(enemy, "nightSpeedRate", 1.5f);
                Parts.Set(enemy, "visibilityRange", shoots ? 15f : small ? 6f : 10f);
                Parts.Set(enemy, "visibilityIncreaseAtNight", 10f);
                Parts.Set(enemy, "visibilityAngle", 120f);
                // The attack clip: a hand strikes at its start (before the AI's next look, 0.1 s on), a bow
                // shoots halfway; it loops every damagePause.
                Parts.Set(enemy, "damagePause", shoots ? 2f : 1f);
                Parts.Set(enemy, "damageDelay", shoots ? 1f : 0.05f);
                Parts.Set(enemy, "damageRange", shoots ? 10f : small ? 0.6f : 1f);
                Parts.Set(enemy, "damageHeight", small ? 0.3f : 1.5f);
                // A zombie's hand: its damage against blocks, and the larger one against the player.
                Parts.Set(enemy, "damageInfo", new DamageInfo(small ? 2 : 4, EWeaponType.Hand, 0.2f, null, small ? 5 : 10));
                Parts.Set(enemy, "playerRayOffset", new Vector3(0, small ? 0f : 0.6f, 0));
                animator.DeclareState("Attack", "Attack", shoots ? 2f : 1f, true);
                animator.DeclareEvent("Attack", shoots ? 1f : 0.05f, "OnAttackAnimation");
            }
            if (pType == ENpcType.Chicken)
            {
                Parts.Set(script, "eatsGrass", true);
            }
            if (pType == ENpcType.Bee)
            {
                Parts.Set(script, "maxHeight", 4f);
                // The corpse's collider, on the dead layer with the body.
                var death = npc.AddComponent<BoxCollider>();
                death.size = new Vector3(0.3f, 0.3f, 0.3f);
                death.center = new Vector3(0, 0.15f, 0);
                death.enabled = false;
                Parts.Set(script, "deathCollider", death);
            }
            Parts.Fill(npc, false);
            return npc;
        }

        /// <summary>
        /// What a kill gives the player: a zombie's grain and maybe iron, a skeleton's arrows, a chicken's egg, maybe a bee's hive.
        /// </summary>
        private static SReward[] NpcRewards(ENpcType pType)
        {
            switch (pType)
            {
                case ENpcType.Zombie:
                    return new[] { new SReward { type = EBlockType.Grain, amount = 1, probability = 1f }, new SReward { type = EBlockType.Iron, amount = 1, probability = 0.1f } };
                case ENpcType.Skeleton:
                    return new[] { new SReward { type = EBlockType.StoneArrow, amount = 2, probability = 1f } };
                case ENpcType.Chicken:
                    return new[] { new SReward { type = EBlockType.Egg, amount = 1, probability = 1f } };
                default:
                    return new[] { new SReward { type = EBlockType.Hive, amount = 1, probability = 0.3f } };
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
