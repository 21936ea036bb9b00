// Stand-in for UnityEngine.Renderer (Unity engine): keeps its materials and draws nothing.
// `material`/`materials` give this renderer its own copies of the shared materials on first
// read, as Unity does; `sharedMaterial`/`sharedMaterials` give the stored ones.
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		private Material[] materialSlots = Array.Empty<Material>();

		protected Renderer()
		{
		}

		public Material sharedMaterial
		{
			get { return materialSlots.Length > 0 ? materialSlots[0] : null; }
			set { SetFirst(value); }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])materialSlots.Clone(); }
			set { materialSlots = value == null ? Array.Empty<Material>() : (Material[])value.Clone(); }
		}

		public Material material
		{
			get
			{
				if (materialSlots.Length == 0)
				{
					return null;
				}
				materialSlots[0] = OwnCopy(materialSlots[0]);
				return materialSlots[0];
			}
			set { SetFirst(value); }
		}

		public Material[] materials
		{
			get
			{
				for (int i = 0; i < materialSlots.Length; i++)
				{
					materialSlots[i] = OwnCopy(materialSlots[i]);
				}
				return (Material[])materialSlots.Clone();
			}
			set { sharedMaterials = value; }
		}

		private void SetFirst(Material pMaterial)
		{
			if (materialSlots.Length == 0)
			{
				materialSlots = new Material[1];
			}
			else
			{
				materialSlots = (Material[])materialSlots.Clone();
			}
			materialSlots[0] = pMaterial;
		}

		// The renderer's own copy of pShared (pShared itself when it already is that copy).
		private Material OwnCopy(Material pShared)
		{
			if (pShared is null || ReferenceEquals(pShared.instanceOwner, this))
			{
				return pShared;
			}
			var own = new Material(pShared);
			own.name = pShared.name + " (Instance)";
			own.instanceOwner = this;
			return own;
		}
	}
}
