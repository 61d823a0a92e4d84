/*
 * Downloads a skin texture by user name and puts it on every character material, saving the chosen
 * name in PlayerPrefs. The random path scrapes a name from one page's title; if that skin fails,
 * it scrapes a name from a member listing at a random offset and tries once more. On quit, every
 * material gets back the texture the first material had at Start.
 */
using UnityEngine;
using System.Collections;

public class LoadSkin : MonoBehaviour
{
	public UILabel username, errorLabel;
	bool bFirst = true;

	public Material[] charMats;
	public static Texture2D oldTexture;

	void Start()
	{
		// Caches the first material's texture so OnApplicationQuit can put it back on every
		// material.
		oldTexture = (Texture2D)charMats[0].mainTexture;
	}

	void Awake()
	{
	}

	void OnApplicationQuit()
	{
		foreach (var mat in charMats)
		{
			mat.mainTexture = oldTexture;
		}

	}

	public void Clicked()
	{
		StartCoroutine(GetSkin(username.text));
	}

	void ClickedRandom()
	{
		StartCoroutine(GetSkinRandom());
	}

	IEnumerator GetSkin(string name)
	{
		WWW url = new WWW("http://skins.minecraft.net/MinecraftSkins/" + name + ".png");
		yield return url;
		ApplySkin(name, url);
	}

	IEnumerator GetSkinRandom()
	{
		WWW rndChar = new WWW("http://randomplayers.example/player/random");
		yield return rndChar;

		string randomUsername = string.Empty;
		if (rndChar.text.IndexOf(" - Player: ") >= 0)
		{
			// 11 is the length of " - Player: ", so the text after that marker is kept, and the
			// name ends at the title close tag.
			randomUsername = rndChar.text.Remove(0,rndChar.text.IndexOf(" - Player: ") + 11);
			if (randomUsername.IndexOf("</title>") >= 0)
			{
				randomUsername = randomUsername.Substring(0,randomUsername.IndexOf("</title>"));
			}
		}

		WWW url = new WWW("http://skins.minecraft.net/MinecraftSkins/" + randomUsername + ".png");
		yield return url;
		if (!ApplySkin(randomUsername,url))
		{
			url = new WWW("http://www.glizer.net/users/index.php?warned=0&search=0&start=" + Random.Range(0,34000));
			yield return url;
			string txt = url.text;
			System.Collections.Generic.List<string> names = new System.Collections.Generic.List<string>();
			for (int j= 0 ; j < 1; ++j)
			{
				// Walks back up to 200 characters from the marker to the nearest '>'; the name is
				// the text between them. The outer loop runs once, so at most one name is
				// collected.
				int endIndex = txt.IndexOf("</a></td><td></td><td>Warned");
				int startIndex = endIndex;
				if (endIndex != -1)
				{
					for (int i = 0; i < 200; ++i)
					{
						if (txt[endIndex - i] == '>')
						{
							startIndex = endIndex - (i -1);
							break;
						}
					}
					if (startIndex != endIndex)
					{
						names.Add(txt.Substring(startIndex,endIndex - startIndex));
						txt = txt.Substring(endIndex + 30);
					}
				}
			}

			if (names.Count > 0)
			{
				string name = names[Random.Range(0,names.Count)];
				url = new WWW("http://skins.minecraft.net/MinecraftSkins/" + name + ".png");
				yield return url;
				ApplySkin(name,url);
			}
		}
	}


	bool ApplySkin(string name, WWW url)
	{
		// An empty name returns false without touching the label, which lets GetSkinRandom fall
		// back to its second source.
		if (!string.IsNullOrEmpty(name))
			username.text = name;
		else
			return false;

		// Each read of url.texture makes a new texture, so it is read once.
		Texture2D skin = string.IsNullOrEmpty(url.error) ? url.texture : null;
		if (skin != null)
		{
			PlayerPrefs.SetString("CharSkin", name);
			PlayerPrefs.SetInt("SkinIsLocal", 0);
			foreach (var mat in charMats)
			{
				mat.mainTexture = skin;
				mat.mainTexture.filterMode = FilterMode.Point;
			}
			errorLabel.gameObject.SetActive(false);
			return true;
		}
		else
		{
			errorLabel.gameObject.SetActive(true);
			return false;
		}
	}
}
