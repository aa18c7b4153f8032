// Stand-in for the Unity engine, not Unity itself: the built-in components and assets that the
// scripts use, with no rendering, physics or sound output, and PlayerPrefs kept in a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public class Texture : Object
	{
	}

	public class Sprite : Object
	{
	}

	public class Mesh : Object
	{
		public Bounds bounds { get; set; }
	}

	public class AudioClip : Object
	{
		public float length { get; set; }
	}

	public class Material : Object
	{
		internal Renderer owner;
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

		public Material(string name) => this.name = name;

		public Material(Material source)
		{
			name = source.name;
			colors = new Dictionary<string, Color>(source.colors);
			textures = new Dictionary<string, Texture>(source.textures);
		}

		public void SetColor(string property, Color color) => colors[property] = color;
		public void SetTexture(string property, Texture texture) => textures[property] = texture;
		public Texture GetTexture(string property) => textures.TryGetValue(property, out var t) ? t : null;

		public Texture mainTexture
		{
			get => GetTexture("_MainTex");
			set => SetTexture("_MainTex", value);
		}
	}

	public class Renderer : Component
	{
		public Material sharedMaterial { get; set; } = new Material("Default-Material");

		/// <summary>
		/// This renderer's own copy of its material, named "&lt;name&gt; (Instance)".
		/// </summary>
		public Material material
		{
			get
			{
				if (sharedMaterial.owner != this)
					sharedMaterial = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)", owner = this };
				return sharedMaterial;
			}
			set => sharedMaterial = value;
		}

		/// <summary>
		/// The mesh's bounds scaled by the object's scale, around its position.
		/// </summary>
		public Bounds bounds
		{
			// Unlike Unity, rotation is ignored and the box is centred on the object's position
			// rather than the mesh's own centre, so a rotated or offset mesh gives an unrotated
			// box at the object's position.
			get
			{
				var mesh = GetComponent<MeshFilter>()?.sharedMesh;
				return new Bounds(transform.position, mesh ? Vector3.Scale(mesh.bounds.size, transform.lossyScale) : Vector3.zero);
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class ParticleSystemRenderer : Renderer
	{
	}

	public class ParticleSystem : Component
	{
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
	}

	public class Collider : Component
	{
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
	}

	public class Light : Behaviour
	{
		public Color color { get; set; } = new Color(1, 1, 1);
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = string.Empty;
	}

	public class Camera : Behaviour
	{
		public Color backgroundColor { get; set; }

		/// <summary>
		/// The first active, enabled camera.
		/// </summary>
		public static Camera main => Engine.objects.Where(o => !o.destroyed && !o.asset).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.isActiveAndEnabled);

		/// <summary>
		/// Ignores position and always points along world forward from the camera, whereas Unity
		/// casts the ray through the given screen point; here every screen point gives the same
		/// ray.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position, Vector3.forward);
	}

	/// <summary>
	/// Play writes one line naming the clip and the volume to standard output, in place of a speaker.
	/// </summary>
	public class AudioSource : Behaviour
	{
		double playedAt;
		bool playing;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public bool loop { get; set; }
		/// <summary>
		/// Stored only: nothing in this stub starts a clip by itself, while Unity plays the clip
		/// when an enabled source with this set becomes active.
		/// </summary>
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying => playing && (loop || clip == null || Engine.now - playedAt < clip.length);

		public void Play()
		{
			playing = true;
			playedAt = Engine.now;
			Console.WriteLine($"[sound] {(clip ? clip.name : "(no clip)")} volume {volume:0.##}");
		}

		public void Stop() => playing = false;
	}

	/// <summary>
	/// Int, float and string values by key, kept in the file at path (set by the host).
	/// </summary>
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}

		static string file;
		static Dictionary<string, object> values;

		public static string path
		{
			get => file;
			set { file = value; values = null; }
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null)
					return values;
				var store = file != null && File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) : new Store();
				values = store.Ints.ToDictionary(p => p.Key, p => (object)p.Value);
				foreach (var p in store.Floats) values[p.Key] = p.Value;
				foreach (var p in store.Strings) values[p.Key] = p.Value;
				return values;
			}
		}

		static T Get<T>(string key, T defaultValue) => Values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

		public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
		public static float GetFloat(string key, float defaultValue = 0) => Get(key, defaultValue);
		public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
		public static void SetInt(string key, int value) => Values[key] = value;
		public static void SetFloat(string key, float value) => Values[key] = value;
		public static void SetString(string key, string value) => Values[key] = value;
		public static void DeleteKey(string key) => Values.Remove(key);
		public static void DeleteAll() => Values.Clear();

		public static void Save()
		{
			if (file == null)
				return;
			var store = new Store
			{
				Ints = Values.Where(p => p.Value is int).ToDictionary(p => p.Key, p => (int)p.Value),
				Floats = Values.Where(p => p.Value is float).ToDictionary(p => p.Key, p => (float)p.Value),
				Strings = Values.Where(p => p.Value is string).ToDictionary(p => p.Key, p => (string)p.Value),
			};
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
			File.WriteAllText(file, JsonSerializer.Serialize(store));
		}
	}
}
