/*
 * JSON-saved list of chests, each stored as three float coordinates plus its item list. Helpers
 * turn the records into positions or CObjectChest instances.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CraftingDead {
	
	[System.Serializable]
	public class CSerializedChests : JsonSerializableBase {
		public List<CSerializedChest> chests;

		public CSerializedChests() {
		}

		/// <summary>
		/// The constructor leaves chests null; Init creates the empty list that both getters need.
		/// </summary>
		public CSerializedChests Init() {
			chests = new List<CSerializedChest>();
			return this;
		}

		public List<CPosition3> GetChestsPositions() {
			List<CPosition3> positions = new List<CPosition3>();
			for (int i = 0; i < chests.Count; i++) {
				positions.Add((CPosition3)chests[i].position);
			}
			return positions;
		}

		public List<CObjectChest> GetChestObjects() {
			List<CObjectChest> chestObjects = new List<CObjectChest>();
			for (int i = 0; i < chests.Count; ++i) {
				CObjectChest objectChest = new CObjectChest(chests[i].position);
				// The chest receives the same item list, not a copy, so changes through either
				// side are shared.
				objectChest.items = chests[i].items;
				chestObjects.Add(objectChest);
			}
			return chestObjects;
		}

		public override void Save(string pFilePath) {
			SaveToJson(pFilePath);
		}
	}
	
	[System.Serializable]
	public struct CSerializedChest {
		public List<ChestItem> items;
		public float x;
		public float y;
		public float z;

		public Vector3 position {
			get { return new Vector3(x, y, z); }
			set {
				x = value.x;
				y = value.y;
				z = value.z;
			}
		}
	}
}
