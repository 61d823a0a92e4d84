// Stand-in for the Unity engine's screen-space GUITexture/GUIText and the 3D TextMesh (engine not available here): they hold values.
namespace UnityEngine
{
	public class GUIElement : Behaviour
	{
		// Screen pixels, origin bottom left.
		public virtual Rect GetScreenRect()
		{
			Vector3 p = transform.position;
			return new Rect(p.x * Screen.width, p.y * Screen.height, 0f, 0f);
		}

		public bool HitTest(Vector3 screenPosition)
		{
			return GetScreenRect().Contains(screenPosition);
		}
	}

	public class GUITexture : GUIElement
	{
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;

		// The transform's x/y place the element's centre as a fraction of the screen and its scale
		// sizes it as a fraction of the screen; pixelInset then adds pixels to both.
		public override Rect GetScreenRect()
		{
			float w = Screen.width, h = Screen.height;
			Vector3 p = transform.position, s = transform.localScale;
			return new Rect(p.x * w - s.x * w * 0.5f + pixelInset.x, p.y * h - s.y * h * 0.5f + pixelInset.y, s.x * w + pixelInset.width, s.y * h + pixelInset.height);
		}
	}

	public class GUIText : GUIElement
	{
		public string text = string.Empty;
		public Color color = Color.white;
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
	}
}
