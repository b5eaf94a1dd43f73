// Stand-in for UnityEngine's assets and built-in components: Material, Shader, Texture(2D), Sprite, TextAsset, AnimationCurve,
// AssetBundle, Renderer, SpriteRenderer, Collider, BoxCollider, ParticleSystem, Camera, plus the enums and attributes the game names.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Shader : Object
	{
		static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
		public int renderQueue { get; set; } = 2000;
		public static int PropertyToID(string name)
		{
			lock (ids) { if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1; return id; }
		}
	}

	public class Material : Object
	{
		readonly Dictionary<int, object> props = new Dictionary<int, object>();
		int queue = -1;
		public Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { shader = source.shader; mainTexture = source.mainTexture; queue = source.queue; foreach (var p in source.props) props[p.Key] = p.Value; }
		public Shader shader { get; set; }
		public Texture mainTexture { get; set; }
		public int renderQueue { get => queue >= 0 ? queue : shader?.renderQueue ?? 2000; set => queue = value; }
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public void SetColor(int id, Color c) => props[id] = c;
		public void SetColor(string name, Color c) => SetColor(Shader.PropertyToID(name), c);
		public Color GetColor(int id) => props.TryGetValue(id, out var v) ? (Color)v : Color.white;
		public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
		public void SetFloat(int id, float f) => props[id] = f;
		public void SetFloat(string name, float f) => SetFloat(Shader.PropertyToID(name), f);
		public float GetFloat(int id) => props.TryGetValue(id, out var v) ? (float)v : 0;
		public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
	}

	public enum TextureWrapMode { Repeat, Clamp }
	public enum TextureFormat { Alpha8 = 1, ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }

	public class Texture : Object
	{
		public virtual int width { get; set; } = 2;
		public virtual int height { get; set; } = 2;
		public TextureWrapMode wrapMode { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D() { }
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		/// <summary>
		/// format and mipmap are ignored and only the size kept; Unity allocates the texture in
		/// that format and with mipmaps when asked.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect => rect;
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100;
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100, uint extrude = 0) =>
			new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; } = "";
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	// A curve of linear segments between its keys (no tangents).
	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;
		public AnimationCurve(params Keyframe[] keys) { this.keys = keys.OrderBy(k => k.time).ToArray(); }
		public static AnimationCurve Linear(float t0, float v0, float t1, float v1) => new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1));
		public float Evaluate(float t)
		{
			if (keys.Length == 0) return 0;
			if (t <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++)
				if (t <= keys[i].time)
				{
					var a = keys[i - 1]; var b = keys[i];
					return b.time == a.time ? b.value : a.value + (b.value - a.value) * (t - a.time) / (b.time - a.time);
				}
			return keys[keys.Length - 1].value;
		}
	}

	public class AssetBundle : Object
	{
		public Object Load(string name, Type type) => Resources.Placeholder(name, type);
		public Object Load(string name) => Load(name, typeof(Object));
		/// <summary>
		/// Does nothing here; Unity unloads the bundle and, when unloadAllLoadedObjects is true,
		/// also the objects loaded from it.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public class Renderer : Component
	{
		Material mat;
		public bool enabled { get; set; } = true;
		public Material material { get => mat ??= new Material(new Shader()); set => mat = value; }
		/// <summary>
		/// Returns the same object as material; in Unity the material getter makes a per-renderer
		/// copy while sharedMaterial gives the shared one, so here a change through either shows
		/// through both.
		/// </summary>
		public Material sharedMaterial { get => material; set => mat = value; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;
	}

	public class ParticleSystem : Component
	{
		float playedAt = -1;
		public bool playOnAwake = true, loop;
		public float duration = 1;
		public float emissionRate { get; set; } = 10;
		public float startDelay { get; set; }
		public float startSize { get; set; } = 1;
		public float startRotation { get; set; }
		public bool isPlaying => playedAt >= 0 && (loop || Time.time < playedAt + startDelay + duration);
		void Awake() { if (playOnAwake) Play(false); }
		public void Play() => Play(true);
		public void Play(bool withChildren) { foreach (var p in Systems(withChildren)) p.playedAt = Time.time; }
		public void Stop() => Stop(true);
		public void Stop(bool withChildren) { foreach (var p in Systems(withChildren)) p.playedAt = -1; }
		IEnumerable<ParticleSystem> Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
	}

	// An orthographic camera looking along +z; the screen (Screen.width x Screen.height) spans 2*orthographicSize world units high.
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5;
		public float nearClipPlane, farClipPlane = 1000, depth;
		public float aspect => (float)Screen.width / Screen.height;
		/// <summary>
		/// Falls back to any enabled camera when none is tagged MainCamera; Unity's Camera.main
		/// gives only a camera with that tag, and null otherwise.
		/// </summary>
		public static Camera main =>
			Engine.Find(typeof(Camera), false).Cast<Camera>().Where(c => c.enabled).OrderBy(c => c.CompareTag("MainCamera") ? 0 : 1).FirstOrDefault();

		/// <summary>
		/// Always maps orthographically, even with orthographic false, where Unity projects through
		/// the perspective frustum; ScreenPointToRay likewise always points along +z.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * orthographicSize * aspect, c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			var c = transform.position;
			return new Vector3(((w.x - c.x) / (orthographicSize * aspect) + 1) / 2 * Screen.width, ((w.y - c.y) / orthographicSize + 1) / 2 * Screen.height, w.z - c.z);
		}
		public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), Vector3.forward);
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, Menu = 319 }
	public enum TouchScreenKeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } public AddComponentMenu(string menuName, int order) { } }
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class PropertyAttribute : Attribute { }
	public sealed class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
	public sealed class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
}
