/*
 * Creates ring textures from a prefab under this object and tracks them in creation order,
 * treating the newest active one as the current texture.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RingTexturesManager : Singleton<RingTexturesManager>
{
	[SerializeField]
	private GameObject RingTexturePrefab;
	private List<RingTexture> textures = new List<RingTexture>();

	public RingTexture ActualTexture
	{
		get
		{
			return textures.Where(t => t.IsActive).LastOrDefault();
		}
	}

	public RingTexture AddNewTexture(Sprite sprite, Color color, float rotation)
	{
		var go = GameObject.Instantiate(RingTexturePrefab);
		var texture = go.GetComponent<RingTexture>();
		texture.Sprite = sprite;
		texture.Color = color;
		texture.Rotation = rotation;
		go.transform.SetParent(transform);
		textures.Add(texture);
		return texture;
	}

	/// <summary>
	/// Walks from newest to oldest, activating textures until one covers the full screen, then
	/// deactivating every older one. For example, with A, B, C where B covers the screen, C and B
	/// stay active and A is hidden.
	/// </summary>
	public void DisableOldTextures()
	{
		bool disableRest = false;
		for (int i = textures.Count - 1; i >=0; i--)
		{
			if (disableRest)
			{
				textures[i].gameObject.SetActive(false);
			}
			else
			{
				textures[i].gameObject.SetActive(true);
				if (textures[i].CoverFullScreen)
				{
					disableRest = true;
				}
			}
		}
	}

	public void RemoveAllTextures()
	{
		transform.Clear();
		textures.Clear();
	}
}
