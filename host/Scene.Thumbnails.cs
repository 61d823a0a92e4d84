using System.IO;
using UnityEngine;

/// <summary>
/// The thumbnail scene (job 15, `dotnet run --project host -- thumbnails`): a camera with
/// SaveScreenshot frames each part of a model, renders it with each texture and writes
/// item.png, item1.png, ... into the folder the code names, then removes itself and the model.
/// </summary>
public static partial class Scene
{
	public static void BuildThumbnails()
	{
		Engine.Loading = true;
		GameObject model = Obj("Model");
		string[] names = { "Sword2H", "Helmet", "ArmorL" };
		Transform[] targets = new Transform[names.Length];
		for (int i = 0; i < names.Length; ++i)
		{
			GameObject item = Obj(names[i], model, i - 1, 1, 0);
			item.transform.localScale = new Vector3(0.4f, 1 - i * 0.3f, 0.2f);
			item.AddComponent<MeshRenderer>().sharedMaterial = new Material();
			targets[i] = item.transform;
		}

		GameObject cam = Obj("ThumbnailCamera");
		cam.AddComponent<Camera>();
		SaveScreenshot shot = cam.AddComponent<SaveScreenshot>();
		shot.modelTransform = model.transform;
		shot.targetItems = targets;
		shot.textureVersions = new Texture2D[] { Tex("Textures/GladiatorSkinFree/warbot-01"), Tex("Textures/GladiatorSkinFree/warbot-02") };
		shot.outFolder = "Thumbnails/";
		shot.rotateY = 30;
		// SaveScreenshot writes below its developer's resources folder; make the folder it names.
		Directory.CreateDirectory("/Users/telnelia/Resources/" + shot.outFolder);
		Engine.Loading = false;
	}
}
