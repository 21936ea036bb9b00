/*
 * JSON save record for the player: position, body rotation and camera rotation as plain floats,
 * plus health, food, armor, the inventory as parallel key and value lists, and a bottom bar of
 * item types with the selected slot. A new record needs Init to create the lists and the
 * seven-slot bar. The Vector3 and Quaternion properties convert to and from the float fields.
 */
using System;
using System.Collections.Generic;
using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
    [Serializable]
    public class CSerializedPlayer : JsonSerializableBase
    {
        public float x;
        public float y;
        public float z;

        public float rx;
        public float ry;
        public float rz;
        public float rw;

        /// <summary>
        /// Camera rotation, kept apart from the body rotation in rx..rw.
        /// </summary>
        public float crx;
        public float cry;
        public float crz;
        public float crw;

        public short health;
        public short food;
        public short armor;

        /// <summary>
        /// inventoryItemsValues[i] is the item stored under inventoryItemsKeys[i].
        /// </summary>
        public List<EBlockType> inventoryItemsKeys;
        public List<SInventoryItem> inventoryItemsValues;
        public EBlockType[] bottomBarItems;
        /// <summary>
        /// Index into bottomBarItems.
        /// </summary>
        public int bottomBarItemSelected;

        public CSerializedPlayer()
        {
        }

        public Vector3 position
        {
            get => new Vector3(x, y, z);
            set
            {
                x = value.x;
                y = value.y;
                z = value.z;
            }
        }

        public Quaternion rotation
        {
            get => new Quaternion(rx, ry, rz, rw);
            set
            {
                rx = value.x;
                ry = value.y;
                rz = value.z;
                rw = value.w;
            }
        }

        public Quaternion cameraRotation
        {
            get => new Quaternion(crx, cry, crz, crw);
            set
            {
                crx = value.x;
                cry = value.y;
                crz = value.z;
                crw = value.w;
            }
        }

        public CSerializedPlayer Init()
        {
            inventoryItemsKeys = new List<EBlockType>();
            inventoryItemsValues = new List<SInventoryItem>();
            // Seven slots, each starting as the default EBlockType value.
            bottomBarItems = new EBlockType[7];

            return this;
        }

        public static CSerializedPlayer Load(string pFilePath)
        {
            return LoadFromJson<CSerializedPlayer>(pFilePath);
        }

        public override void Save(string pFilePath)
        {
            SaveToJson(pFilePath);
        }
    }
}
