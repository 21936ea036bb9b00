/*
 * JSON save record for a list of NPCs. Each NPC keeps its type, health, armor, moving state,
 * position, rotation, velocity and climb flag as plain fields, and Vector3 and Quaternion
 * properties pack and unpack the float fields. Call Init on a new record, because the
 * parameterless constructor leaves npcs null.
 */
using System;
using System.Collections.Generic;
using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
    [Serializable]
    public class SerializedNPCs : JsonSerializableBase
    {
        public List<CSerializedNPC> npcs;

        /// <summary>
        /// Leaves npcs null, so new records need Init, and loaded ones get npcs from the file.
        /// </summary>
        public SerializedNPCs()
        {
        }

        public SerializedNPCs Init()
        {
            npcs = new List<CSerializedNPC>();
            return this;
        }

        public static SerializedNPCs Load(string pFilePath)
        {
            return LoadFromJson<SerializedNPCs>(pFilePath);
        }

        public override void Save(string pFilePath)
        {
            SaveToJson(pFilePath);
        }
    }

    [Serializable]
    public struct CSerializedNPC
    {
        public ENpcType type;

        public short health;
        public short armor;
        public EMovingState state;

        // Position
        public float x;
        public float y;
        public float z;

        // Rotation
        public float rx;
        public float ry;
        public float rz;
        public float rw;

        /// <summary>
        /// Velocity components; read and write them through the velocity property.
        /// </summary>
        public float vx;
        public float vy;
        public float vz;
        public bool climb;

        /// <summary>
        /// The file keeps the x, y, z fields; this property only builds a Vector3 from them or
        /// splits one into them.
        /// </summary>
        public Vector3 position
        {
            get { return new Vector3(x, y, z); }
            set
            {
                x = value.x;
                y = value.y;
                z = value.z;
            }
        }

        public Quaternion rotation
        {
            // Components are passed in x, y, z, w order, matching the rx..rw fields.
            get { return new Quaternion(rx, ry, rz, rw); }
            set
            {
                rx = value.x;
                ry = value.y;
                rz = value.z;
                rw = value.w;
            }
        }

        public Vector3 velocity
        {
            get { return new Vector3(vx, vy, vz); }
            set
            {
                vx = value.x;
                vy = value.y;
                vz = value.z;
            }
        }
    }
}
