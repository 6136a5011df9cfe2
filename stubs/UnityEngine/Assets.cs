// Stand-in for Unity's assets and rendering components (Texture, Texture2D, TextAsset, Material, Renderer, Camera,
// AssetBundle): plain data holders; nothing is drawn. Missing art is a blank texture.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }
		public TextAsset(string text) { this.text = text; }
	}

	public class AssetBundle : Object { }

	public class Material : Object
	{
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		public Vector2 mainTextureScale = new Vector2(1, 1);
		public Color color = Color.white;
		public Material() { }
		public Material(Material source)
		{
			foreach (var kv in source.textures) textures[kv.Key] = kv.Value;
			mainTextureScale = source.mainTextureScale;
			color = source.color;
		}
		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { Texture t; textures.TryGetValue(propertyName, out t); return t; }
	}

	public class Renderer : Component
	{
		Material mat;
		public bool enabled = true;
		public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			// Unity gives the enabled camera tagged MainCamera, or null; this stub takes any
			// active camera, else a placeholder's.
			get { return FindObjectOfType<Camera>() ?? GameObject.Find("Main Camera").GetComponent<Camera>(); }
		}
		/// <summary>
		/// Unity projects to pixels; this returns the point unchanged.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
	}
}
