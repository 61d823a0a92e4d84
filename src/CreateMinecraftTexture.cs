/*
 * Queues skins for ChangeRenderTextureSize, each item carrying the skin's list index. Before a
 * capture it puts that skin on every material of the listed renderers, unless cached loading is
 * on.
 */
using System.Collections.Generic;
using UnityEngine;

public class CreateMinecraftTexture : ChangeRenderTextureSize
{
	public Renderer[] matsToChange;

	public List<Texture2D> skins;

	public void AddItemToList(Texture2D skin, string name)
	{
		skins.Add(skin);
		AddItem(new QueueItem(skins.Count - 1, name));
	}

	protected override void OnNextItem(QueueItem item)
	{
		if (bLoadCachedTextures) return;
		
		for (int i = 0; i < matsToChange.Length; i++)
		{
			for (int j = 0; j < matsToChange[i].materials.Length; j++)
			{
				matsToChange[i].materials[j].mainTexture = skins[item.uniqueIdentifier];
			}
		}
	}
}
