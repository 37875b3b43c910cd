/*
 * Stand-in for the engine's rendering, audio and immediate-mode GUI, not the engine itself.
 * Nothing is drawn or heard: cameras keep their projection settings and cast rays through
 * screen points, renderers and materials keep their state, audio sources and particle systems
 * play for their clip's length or duration, and GUI calls record what would be drawn. A host
 * clicks an immediate-mode button with GUI.Click(text).
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 1920;
		public static int height = 1080;
		public static bool showCursor = true;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float[] layerCullDistances = new float[32];
		public bool layerCullSpherical;
		private float fixedAspect;

		/// <summary>First enabled camera on an active object tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}

		/// <summary>The camera rendering now; outside rendering the engine gives none.</summary>
		public static Camera current { get { return null; } }

		public float aspect
		{
			get { return fixedAspect > 0f ? fixedAspect : (float)Screen.width / Screen.height; }
			set { fixedAspect = value; }
		}

		/// <summary>Perspective ray from the camera through a pixel position.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			float halfHeight = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float x = (position.x / Screen.width * 2f - 1f) * halfHeight * aspect;
			float y = (position.y / Screen.height * 2f - 1f) * halfHeight;
			Vector3 dir = transform.TransformDirection(new Vector3(x, y, 1f));
			return new Ray(transform.position + dir.normalized * nearClipPlane, dir);
		}
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		private Color[] pixels;
		public int appliedCount;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
		}

		public Color GetPixel(int x, int y)
		{
			return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
		}

		/// <summary>Would upload the pixels to the graphics card; counted.</summary>
		public void Apply() { appliedCount++; }
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class MovieTexture : Texture
	{
		public float duration;
		public AudioClip audioClip;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Material : Object
	{
		private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Texture mainTexture;

		public Material() { colors["_Color"] = Color.white; }

		public Material(Material source)
		{
			foreach (KeyValuePair<string, Color> c in source.colors) colors[c.Key] = c.Value;
			mainTexture = source.mainTexture;
			name = source.name;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Color GetColor(string propertyName) { Color c; return colors.TryGetValue(propertyName, out c) ? c : Color.clear; }
		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		private Material instance;

		/// <summary>This renderer's own copy of its shared material, made on first use.</summary>
		public Material material
		{
			get
			{
				if (instance == null && sharedMaterial != null) instance = sharedMaterial = new Material(sharedMaterial);
				return instance;
			}
			set { instance = sharedMaterial = value; }
		}
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[0];
		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
		public float range = 10f;
		public Color color = Color.white;
	}

	public class GUIText : Behaviour
	{
		public string text = "";
		public Vector2 pixelOffset;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1f;
		public float volume = 1f;
		public bool loop;
		public float time;
		public bool isPlaying { get; private set; }
		public int playCount;

		public void Play()
		{
			time = 0f;
			isPlaying = clip != null;
			playCount++;
		}

		public void Pause() { isPlaying = false; }
		public void Stop() { isPlaying = false; time = 0f; }

		internal override void EngineUpdate()
		{
			if (!isPlaying) return;
			time += Time.deltaTime * pitch;
			if (time < clip.length) return;
			if (loop) time -= clip.length;
			else Stop();
		}
	}

	public class ParticleSystem : Component
	{
		public float duration = 5f;
		public bool loop;
		public bool enableEmission = true;
		public bool playOnAwake = true;
		public int particleCount;
		private float playTime;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; playTime = 0f; }
		public void Stop() { isPlaying = false; }

		public void Play(bool withChildren)
		{
			foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }) p.Play();
		}

		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }) p.Stop();
		}
		public void Clear() { particleCount = 0; }
		public void Emit(int count) { particleCount += count; }

		internal override void EngineAwake() { if (playOnAwake && !isPlaying) Play(); }

		internal override void EngineUpdate()
		{
			if (!isPlaying) return;
			playTime += Time.deltaTime;
			if (!loop && playTime >= duration) isPlaying = false;
		}
	}

	public static class GUI
	{
		private static readonly List<string> clicks = new List<string>();
		/// <summary>Texts of the boxes, labels and buttons drawn in the last OnGUI pass.</summary>
		public static readonly List<string> drawn = new List<string>();

		/// <summary>Host side: the next button drawn with this text reports a click.</summary>
		public static void Click(string text) { clicks.Add(text); }

		public static void Box(Rect position, string text) { drawn.Add(text); }

		public static bool Button(Rect position, string text) { return Pressed(text); }

		internal static bool Pressed(string text)
		{
			drawn.Add(text);
			return clicks.Remove(text);
		}

		internal static void BeginFrame() { drawn.Clear(); }

		internal static void Reset()
		{
			drawn.Clear();
			clicks.Clear();
		}
	}

	public static class GUILayout
	{
		public static void Label(string text) { GUI.drawn.Add(text); }
		public static bool Button(string text) { return GUI.Pressed(text); }
		public static void BeginHorizontal() { }
		public static void EndHorizontal() { }
	}
}
