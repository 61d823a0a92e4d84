// Stand-in for the Unity engine's Camera (engine not available here): perspective or orthographic projection, no rendering.
namespace UnityEngine
{

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public bool orthographic;
		public float orthographicSize = 5f;
		// Viewport rectangle, 0..1 of the screen.
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		float fixedAspect;

		public static Camera current { get; set; }

		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.AllGameObjects)
				{
					if (go.activeInHierarchy && go.tag == "MainCamera")
					{
						Camera c = go.GetComponent<Camera>();
						if (c != null && c.enabled)
						{
							return c;
						}
					}
				}
				return null;
			}
		}

		public Rect pixelRect
		{
			get
			{
				float w = Screen.width, h = Screen.height;
				return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
			}
		}

		public float pixelWidth
		{
			get { return pixelRect.width; }
		}

		public float pixelHeight
		{
			get { return pixelRect.height; }
		}

		public float aspect
		{
			get { return fixedAspect > 0f ? fixedAspect : pixelHeight > 0f ? pixelWidth / pixelHeight : 1f; }
			set { fixedAspect = value; }
		}

		// Screen points have their origin at the bottom left; the ray starts on the near plane.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Rect pr = pixelRect;
			float nx = (position.x - pr.x) / pr.width * 2f - 1f, ny = (position.y - pr.y) / pr.height * 2f - 1f;
			Quaternion q = transform.rotation;
			Vector3 pos = transform.position;
			if (orthographic)
			{
				Vector3 o = pos + q * new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, nearClipPlane);
				return new Ray(o, q * Vector3.forward);
			}
			float th = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 local = new Vector3(nx * th * aspect, ny * th, 1f);
			return new Ray(pos + q * (local * nearClipPlane), q * local);
		}

		// z is the distance in front of the camera along its forward axis.
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Rect pr = pixelRect;
			Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float nx, ny;
			if (orthographic)
			{
				nx = l.x / (orthographicSize * aspect);
				ny = l.y / orthographicSize;
			}
			else
			{
				float th = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
				nx = l.x / (l.z * th * aspect);
				ny = l.y / (l.z * th);
			}
			return new Vector3(pr.x + (nx + 1f) * 0.5f * pr.width, pr.y + (ny + 1f) * 0.5f * pr.height, l.z);
		}
	}
}
