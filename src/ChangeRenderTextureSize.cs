/*
 * Processes queued image requests one per delayed coroutine pass. Each item is either loaded from
 * Resources or, when cached loading is off, captured from the next frame this object's camera
 * renders, shrunk and saved as a PNG under the persistent data path. TextureCreated receives each
 * result before the item is dequeued and the next pass is scheduled. Subclasses queue items with
 * AddItem and set up the scene in OnNextItem.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class ChangeRenderTextureSize : MonoBehaviour
{
	public float fScreenPercentX = 1F;
	public float fScreenPercentY = 1F;
	[HideInInspector] public float waitTime = 0.25F;

	public bool bLoadCachedTextures = true;

	protected List<QueueItem> queue = new List<QueueItem>();
	private int counter = 0;

	/// <summary>
	/// Shared by all instances and set in Awake; the static lookups below read files relative to
	/// it.
	/// </summary>
	public static string path = "";

	public event Action<ChangeRenderTextureSize, Texture2D, QueueItem> TextureCreated;

	void Awake()
	{
		path = Application.persistentDataPath + "/";

		bLoadCachedTextures = true;
	}

	void Start()
	{
		StartCoroutine(NextUpdate(waitTime));

		camera.enabled = false;
	}

	protected void AddItem(QueueItem item)
	{
		queue.Add(item);
	}

	IEnumerator NextUpdate(float wait)
	{
		yield return new WaitForSeconds(wait);

		if (queue.Count > 0)
		{
			QueueItem item = queue[0];

			// Taken when the file exists or cached loading is on; the next pass follows after a
			// tenth of waitTime, 0.025 s at the default.
			if (File.Exists(path + item.imageName) || bLoadCachedTextures)
			{
				TextureFound(item);
				queue.RemoveAt(0);

				StartCoroutine(NextUpdate(waitTime * 0.1f));
				yield break;
			}
			else
			{
				// The hook runs before the camera is enabled so the captured frame shows what it
				// set up; the capture in OnPostRender then schedules the next pass.
				OnNextItem(item);

				camera.enabled = true;
			}
		}
	}

	protected virtual void OnNextItem(QueueItem item)
	{
	}

	void TextureFound(QueueItem item)
	{
		Texture2D texture = LoadTexture(item.imageName, fScreenPercentX, fScreenPercentY);

		if (TextureCreated != null)
		{
			TextureCreated(this, texture, item);
		}
	}

	void OnPostRender()
	{
		if (!bLoadCachedTextures)
		{
			Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.ARGB32, false);
			texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
			texture.Apply();

			texture.filterMode = FilterMode.Point;

			// Halves both sides while both halves still exceed the target, e.g. 1000x800 with 0.25
			// targets 250x200: one pass gives 500x400, then 250 > 250 fails.
			while (texture.width * .5F > Screen.width * fScreenPercentX && texture.height * .5F > Screen.height * fScreenPercentY)
			{
				Texture2D resized = new Texture2D((int)(texture.width * .5F), (int)(texture.height * .5F));
				resized.filterMode = FilterMode.Point;

				for (int x = 0; x < resized.width; x++)
				{
					for (int y = 0; y < resized.height; y++)
					{
						resized.SetPixel(x, y, texture.GetPixelBilinear((x * 2) / (float)texture.width, (y * 2) / (float)texture.height));
					}
				}

				resized.Apply();
				texture = resized;
			}

			byte[] image = texture.EncodeToPNG();
			File.WriteAllBytes(path + queue[0].imageName, image);

			if (TextureCreated != null)
			{
				TextureCreated(this, texture, queue[0]);
			}

			queue.RemoveAt(0);

			camera.enabled = false;
			StartCoroutine(NextUpdate(waitTime));
		}
	}

	public static bool TextureFound(string name)
	{
		return File.Exists(path + name);
	}

	public static Texture2D GetTexture(string name, float percX, float percY)
	{
		if (TextureFound(name))
			return LoadTexture(name, percX, percY);

		return null;
	}

	static Texture2D LoadTexture(string name, float percX, float percY)
	{
		return (Texture2D)Resources.Load("Textures/Cache/" + name.Substring(0, name.Length - 4), typeof(Texture2D));
	}
}
