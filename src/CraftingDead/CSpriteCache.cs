/*
 * Owns the block and icon atlas textures. SetTexturePack loads both atlases from Resources for the
 * chosen pack and points the four block materials at the block atlas. GetSprite and GetTexture cut
 * pieces out of the atlases using rectangles given as fractions of the atlas size. Awake marks the
 * pack as None, so the first SetTexturePack with any other pack always loads.
 */
using UnityEngine;
using SolvoTix;

namespace CraftingDead {
	public class CSpriteCache : CMonoBehaviour {

		[Tooltip ("Povinne. Atlas textur")]
		[SerializeField]
		Texture2D atlasTexture;

		[Tooltip("Povinne. Atlas ikon")]
		[SerializeField]
		Texture2D atlasSpriteTexture;

		[SerializeField]
		[Tooltip("Material na nontransparentni bloky chunku")]
		Material chunkMaterialNonTransparent;

		[SerializeField]
		[Tooltip("Material na transparentni bloky chunku")]
		Material chunkMaterialTransparent;

		[SerializeField]
		[Tooltip("Material na nontransparentni blok v ruce hrace")]
		Material inHandMaterialNonTransparent;

		[SerializeField]
		[Tooltip("Material na transparentni blok v ruce hrace")]
		Material inHandMaterialTransparent;
		

		//
		// Propertisy
		//
		public CTexturePackManager.ETexturePack ActualTexturePack { get; private set; }
		
		
		//
		// Implementace MonoBehaviour
		//

		private void Awake () {
			CAssert.AutoCheck(this);
			ActualTexturePack = CTexturePackManager.ETexturePack.None;
		}

		public void SetTexturePack (CTexturePackManager.ETexturePack pTexturePack = CTexturePackManager.ETexturePack.Normal) {
			// Asking for the pack already in use does nothing, so no atlas is unloaded or loaded
			// again.
			if (ActualTexturePack == pTexturePack) return;

			// The old atlases are unloaded before the new ones are loaded from
			// TexturePacks/<pack>/AtlasBlocks and AtlasIcons.
			Resources.UnloadAsset(atlasTexture);
			Resources.UnloadAsset(atlasSpriteTexture);
			atlasTexture = Resources.Load<Texture2D>("TexturePacks/" + pTexturePack + "/AtlasBlocks");
			atlasSpriteTexture = Resources.Load<Texture2D>("TexturePacks/" + pTexturePack + "/AtlasIcons");
			ActualTexturePack = pTexturePack;
			// Only the block atlas goes onto the materials; the icon atlas is used only by
			// GetSprite and GetTexture.
			chunkMaterialNonTransparent.mainTexture = atlasTexture;
			chunkMaterialTransparent.mainTexture = atlasTexture;
			inHandMaterialNonTransparent.mainTexture = atlasTexture;
			inHandMaterialTransparent.mainTexture = atlasTexture;
		}

		/// <summary>
		/// Parametr musi byt 0-1 pro vsechny cisla v Rect
		/// </summary>
		public Sprite GetSprite (Rect pSpriteRect, SpriteMeshType pMeshType) {
			// Scales the fractions to pixels: on a 512 by 256 icon atlas, (0.25, 0.5, 0.125, 0.25)
			// becomes (128, 128, 64, 64).
			pSpriteRect.x *= atlasSpriteTexture.width;
			pSpriteRect.y *= atlasSpriteTexture.height;
			pSpriteRect.width *= atlasSpriteTexture.width;
			pSpriteRect.height *= atlasSpriteTexture.height;
			return Sprite.Create(atlasSpriteTexture, pSpriteRect, CVector2.half, 100f, 0, pMeshType);
		}

		/// <summary>
		/// Parametr muyi byt 0-1 pro vsechny cisla v Rect
		/// </summary>
		public virtual Texture2D GetTexture (Rect pTextureRect, bool pUseSpriteAtlas = false) {
			if (pUseSpriteAtlas) {
				pTextureRect.x *= atlasSpriteTexture.width;
				pTextureRect.y *= atlasSpriteTexture.height;
				pTextureRect.width *= atlasSpriteTexture.width;
				pTextureRect.height *= atlasSpriteTexture.height;
			} else {
				pTextureRect.x *= atlasTexture.width;
				pTextureRect.y *= atlasTexture.height;
				pTextureRect.width *= atlasTexture.width;
				pTextureRect.height *= atlasTexture.height;
			}
			// Sizes and offsets are truncated to whole pixels, so 0.1 of a 512-pixel atlas gives
			// 51.
			var resultTexture = new Texture2D((int) pTextureRect.width, (int) pTextureRect.height);
			var pixels = pUseSpriteAtlas ? atlasSpriteTexture.GetPixels((int) pTextureRect.x, (int) pTextureRect.y, (int) pTextureRect.width, (int) pTextureRect.height)
				: atlasTexture.GetPixels((int) pTextureRect.x, (int) pTextureRect.y, (int) pTextureRect.width, (int) pTextureRect.height);
			resultTexture.SetPixels(pixels);
			// Each call creates a new texture from the copied pixels; Apply uploads them so the
			// result can be drawn.
			resultTexture.Apply();
			return resultTexture;
		}
	}

}
