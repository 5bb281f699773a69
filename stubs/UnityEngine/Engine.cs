// Stand-in for the rest of the Unity engine the scripts call (not on these machines, served by no
// registry): the immediate-mode GUI without a renderer (each call is written to a record of the frame
// that the host reads), touches and keys that the host sets, time, screen, levels, resources, camera,
// textures and particles.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		/// <summary>This frame's touches and held keys, set by the host.</summary>
		public static List<Touch> touches = new List<Touch>();
		public static HashSet<string> keys = new HashSet<string>();
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static bool GetKey(string name) { return keys.Contains(name); }
	}

	public static class Time
	{
		public static float time;
		public static float deltaTime = 0.02f;
		public static float fixedDeltaTime = 0.02f;
		public static float realtimeSinceStartup { get { return time; } }
	}

	public static class Screen
	{
		public static int width = 800;
		public static int height = 480;
	}

	public static class Application
	{
		public static string loadedLevelName = "";
		/// <summary>There are no scene files: the level's name changes and the host builds what it holds.</summary>
		public static void LoadLevel(string name) { loadedLevelName = name; }
		/// <summary>No renderer: nothing to write.</summary>
		public static void CaptureScreenshot(string filename) { }
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
		public static Object Load(string path) { Object o; return prefabs.TryGetValue(path, out o) ? o : null; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				GameObject g = Host.Activos().FirstOrDefault(o => o.tag == "MainCamera" && o.GetComponent<Camera>() != null);
				return g == null ? null : g.GetComponent<Camera>();
			}
		}
	}

	public class Texture : Object { }

	public class Material : Object
	{
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { Vector2 v; offsets.TryGetValue(propertyName, out v); return v; }
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
		public Material material
		{
			get { return sharedMaterial ?? (sharedMaterial = new Material()); }
			set { sharedMaterial = value; }
		}
		public bool isVisible { get { return true; } }
	}

	public class TextMesh : Component
	{
		public string text;
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		/// <summary>How many particles Emit has been asked for.</summary>
		public int emitted;
		public void Emit(int count) { emitted += count; }
	}

	public class GUIStyle { }

	public class GUISkin : Object
	{
		public GUIStyle[] customStyles = Enumerable.Range(0, 10).Select(i => new GUIStyle()).ToArray();
	}

	public class GUITexture : Behaviour
	{
		public Rect pixelInset;
		public Rect GetScreenRect() { return pixelInset; }
		public bool HitTest(Vector3 screenPosition) { return pixelInset.Contains(screenPosition); }
	}

	/// <summary>One call of this frame's GUI pass: its kind (Box, Label, Button, DrawTexture), where, and
	/// its text or texture name.</summary>
	public sealed class GUIRecord
	{
		public string kind;
		public Rect rect;
		public string text;
		public override string ToString() { return kind + " " + rect + " " + text; }
	}

	public static class GUI
	{
		static GUISkin piel = new GUISkin();
		/// <summary>This frame's GUI pass, read by the host.</summary>
		public static readonly List<GUIRecord> record = new List<GUIRecord>();
		internal static readonly HashSet<int> usados = new HashSet<int>();

		/// <summary>Null goes back to the default skin.</summary>
		public static GUISkin skin { get { return piel; } set { piel = value ?? new GUISkin(); } }

		static void Anotar(string kind, Rect r, string text) { record.Add(new GUIRecord { kind = kind, rect = r, text = text }); }

		public static void Box(Rect position, string text) { Anotar("Box", position, text); }
		public static void Box(Rect position, string text, GUIStyle style) { Anotar("Box", position, text); }
		public static void Label(Rect position, string text) { Anotar("Label", position, text); }
		public static void Label(Rect position, string text, GUIStyle style) { Anotar("Label", position, text); }
		public static void Label(Rect position, Texture image) { Anotar("Label", position, image == null ? null : image.name); }
		public static void DrawTexture(Rect position, Texture image) { Anotar("DrawTexture", position, image == null ? null : image.name); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { DrawTexture(position, image); }
		public static void BringWindowToBack(int windowID) { }

		public static bool Button(Rect position, string text) { return Button(position, text, null); }

		/// <summary>True when a touch of this frame ends inside it (touch y counts from the bottom); like
		/// the click it stands for, a touch presses one button only.</summary>
		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Anotar("Button", position, text);
			foreach (Touch t in Input.touches)
				if (t.phase == TouchPhase.Ended && !usados.Contains(t.fingerId) && position.Contains(new Vector2(t.position.x, Screen.height - t.position.y)))
					return usados.Add(t.fingerId);
			return false;
		}
	}
}
