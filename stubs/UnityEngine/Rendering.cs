// Stand-in for the Unity engine (UnityEngine): cameras, renderers, meshes, materials, shaders, textures, particles; data only, nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Depth = 3 }
	public enum FilterMode { Bilinear = 1, Trilinear }

	public class Texture : Object
	{
		public int anisoLevel = 1;
		public FilterMode filterMode = FilterMode.Bilinear;
		public float mipMapBias;
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> _byName = new Dictionary<string, Shader>();

		// Any name gives a shader, the same one each time.
		public static Shader Find(string name)
		{
			// An unknown name still gives a shader here, unlike Unity, which returns null for a
			// shader it cannot find.
			if (!_byName.TryGetValue(name, out Shader s) || s == null) _byName[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		public Shader shader;
		readonly Dictionary<string, object> _props = new Dictionary<string, object>();

		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; name = source.name; _props = new Dictionary<string, object>(source._props); }

		T Get<T>(string key, T fallback) { return _props.TryGetValue(key, out object v) ? (T)v : fallback; }
		public Color color { get { return Get("_Color", Color.white); } set { SetColor("_Color", value); } }
		public void SetColor(string propertyName, Color color) { _props[propertyName] = color; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { _props[propertyName + "/offset"] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { return Get(propertyName + "/offset", Vector2.zero); }
		public void SetTextureScale(string propertyName, Vector2 scale) { _props[propertyName + "/scale"] = scale; }
		public Vector2 GetTextureScale(string propertyName) { return Get(propertyName + "/scale", Vector2.one); }
	}

	public class Mesh : Object
	{
		Vector3[] _vertices = new Vector3[0];
		public Vector3[] normals = new Vector3[0];
		public Vector4[] tangents = new Vector4[0];
		public Vector2[] uv = new Vector2[0], uv2 = new Vector2[0];
		public Color[] colors = new Color[0];
		public int[] triangles = new int[0];
		public Bounds bounds;

		// Setting the vertices recomputes the bounds, as the engine does.
		public Vector3[] vertices
		{
			get { return _vertices; }
			set
			{
				_vertices = value;
				bounds = new Bounds(value.Length > 0 ? value[0] : Vector3.zero, Vector3.zero);
				foreach (Vector3 v in value) bounds.Encapsulate(v);
			}
		}

		public void Clear()
		{
			_vertices = new Vector3[0]; normals = new Vector3[0]; tangents = new Vector4[0];
			uv = new Vector2[0]; uv2 = new Vector2[0]; colors = new Color[0]; triangles = new int[0];
			bounds = new Bounds();
		}

		internal Mesh Copy()
		{
			return new Mesh { name = name + " Instance", _vertices = (Vector3[])_vertices.Clone(), normals = (Vector3[])normals.Clone(),
				tangents = (Vector4[])tangents.Clone(), uv = (Vector2[])uv.Clone(), uv2 = (Vector2[])uv2.Clone(),
				colors = (Color[])colors.Clone(), triangles = (int[])triangles.Clone(), bounds = bounds };
		}
	}

	public class MeshFilter : Component
	{
		Mesh _mesh;
		[NonSerialized] bool _own;

		public Mesh sharedMesh { get { return _mesh; } }

		// The first read gives this filter its own copy of the shared mesh (a new mesh when there is none).
		public Mesh mesh
		{
			get
			{
				if (!_own) { _mesh = _mesh != null ? _mesh.Copy() : new Mesh(); _own = true; }
				return _mesh;
			}
			set { _mesh = value; _own = true; }
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] _materials = new Material[0];
		[NonSerialized] bool _own;

		public Material sharedMaterial { get { return _materials.Length > 0 ? _materials[0] : null; } }

		// The first read gives this renderer its own copies of the shared materials.
		public Material[] materials
		{
			get
			{
				if (!_own) { _materials = _materials.Select(m => m != null ? new Material(m) { name = m.name + " (Instance)" } : null).ToArray(); _own = true; }
				return (Material[])_materials.Clone();
			}
		}

		public Material material
		{
			get { Material[] m = materials; return m.Length > 0 ? m[0] : null; }
			set { _materials = new[] { value }; _own = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, depth, nearClipPlane = 0.3f, farClipPlane = 1000f, orthographicSize = 5f;
		public bool orthographic;
		public int cullingMask = -1;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0.02f);
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;

		// The first enabled camera tagged MainCamera on an active object.
		public static Camera main { get { return EngineHost.Live<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); } }
		public static Camera mainCamera { get { return main; } }
		public float fov { get { return fieldOfView; } set { fieldOfView = value; } }

		public Rect pixelRect
		{
			// The rect is always the whole screen in this stub, unlike Unity, where it follows the
			// camera's viewport rect.
			get { return new Rect(0f, 0f, Screen.width, Screen.height); }
		}

		// Screen pixels and a distance z in front of the camera to a world point.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Rect r = pixelRect;
			float hh = orthographic ? orthographicSize : Mathf.Sin(fieldOfView * 0.5f * Mathf.Deg2Rad) / Mathf.Cos(fieldOfView * 0.5f * Mathf.Deg2Rad) * p.z;
			float hw = hh * r.width / r.height;
			Vector3 local = new Vector3(((p.x - r.x) / r.width * 2f - 1f) * hw, ((p.y - r.y) / r.height * 2f - 1f) * hh, p.z);
			return transform.position + transform.rotation * local;
		}
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		[NonSerialized] bool _playing;
		public bool isPlaying { get { return _playing; } }
		public void Play() { _playing = true; }
		public void Stop() { _playing = false; }
	}
}
