// Stand-in for the Unity engine's Material, Renderer, Mesh and MeshFilter (engine not available here): they hold values, nothing is drawn.
namespace UnityEngine
{
	public class Material : Object
	{
		public Texture mainTexture;
		public Color color = Color.white;
		// The renderer this material is the private copy of (see Renderer.material).
		internal Renderer owner;

		public Material()
		{
		}

		public Material(Material source)
		{
			name = source.name;
			mainTexture = source.mainTexture;
			color = source.color;
		}
	}

	public class Renderer : Component
	{
		public Material[] sharedMaterials = new Material[0];

		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set
			{
				if (sharedMaterials.Length == 0)
				{
					sharedMaterials = new Material[1];
				}
				sharedMaterials[0] = value;
			}
		}

		// Reading it makes this renderer's own copy of the shared material, named "<name> (Instance)".
		public Material material
		{
			get
			{
				if (sharedMaterials.Length == 0)
				{
					sharedMaterials = new Material[] { new Material { name = "Default-Diffuse" } };
				}
				return Instance(0);
			}
			set
			{
				sharedMaterial = value;
				if (value != null)
				{
					value.owner = this;
				}
			}
		}

		public Material[] materials
		{
			get
			{
				for (int i = 0; i < sharedMaterials.Length; i++)
				{
					Instance(i);
				}
				return (Material[])sharedMaterials.Clone();
			}
			set { sharedMaterials = value; }
		}

		// A copy made by Instantiate gets its own list, so its private materials stay its own.
		internal override void ResetClone()
		{
			sharedMaterials = (Material[])sharedMaterials.Clone();
		}

		Material Instance(int i)
		{
			Material m = sharedMaterials[i];
			if (m != null && m.owner != this)
			{
				m = new Material(m) { name = m.name + " (Instance)", owner = this };
				sharedMaterials[i] = m;
			}
			return m;
		}

		// World bounds of the mesh on this object, or of the transform's scale when there is none.
		public Bounds bounds
		{
			get
			{
				MeshFilter mf = GetComponent<MeshFilter>();
				Vector3[] verts = mf != null && mf.sharedMesh != null ? mf.sharedMesh.vertices : new Vector3[0];
				if (verts.Length == 0)
				{
					Vector3 s = transform.lossyScale;
					return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
				}
				Bounds b = new Bounds(transform.TransformPoint(verts[0]), Vector3.zero);
				foreach (Vector3 v in verts)
				{
					b.Encapsulate(transform.TransformPoint(v));
				}
				return b;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Mesh : Object
	{
		Vector3[] vertexList = new Vector3[0];
		Vector2[] uvList = new Vector2[0];
		int[] triangleList = new int[0];
		internal MeshFilter owner;

		public Vector3[] vertices
		{
			get { return (Vector3[])vertexList.Clone(); }
			set { vertexList = (Vector3[])value.Clone(); }
		}

		public Vector2[] uv
		{
			get { return (Vector2[])uvList.Clone(); }
			set { uvList = (Vector2[])value.Clone(); }
		}

		public int[] triangles
		{
			get { return (int[])triangleList.Clone(); }
			set { triangleList = (int[])value.Clone(); }
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;

		// Reading it makes this filter's own copy of the shared mesh.
		public Mesh mesh
		{
			get
			{
				if (sharedMesh == null)
				{
					sharedMesh = new Mesh { owner = this };
				}
				if (sharedMesh.owner != this)
				{
					sharedMesh = new Mesh { name = sharedMesh.name + " Instance", vertices = sharedMesh.vertices, uv = sharedMesh.uv, triangles = sharedMesh.triangles, owner = this };
				}
				return sharedMesh;
			}
			set
			{
				sharedMesh = value;
				if (value != null)
				{
					value.owner = this;
				}
			}
		}
	}
}
