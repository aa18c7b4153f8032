// Stand-in for the Unity engine, not Unity itself: vectors, colours, maths, random numbers, input
// fed by the host, the screen, the application and the log.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static float Distance(Vector2 a, Vector2 b) => Mathf.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public override string ToString() => $"({x:0.00}, {y:0.00})";
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;
		public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
		public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public override string ToString() => $"RGBA({r:0.000}, {g:0.000}, {b:0.000}, {a:0.000})";
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Bounds
	{
		public Vector3 center, size;

		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 extents => size * 0.5f;
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
	}

	public static class Physics
	{
		/// <summary>
		/// Set by the host: the collider under the pointer, which every ray hits.
		/// </summary>
		public static Collider colliderUnderPointer;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			// The ray is not used: the host's collider is the hit whatever the origin and
			// direction, whereas Unity traces the ray through the scene.
			hitInfo = new RaycastHit { collider = colliderUnderPointer ? colliderUnderPointer : null };
			return hitInfo.collider != null;
		}
	}

	public static class Mathf
	{
		public const float Deg2Rad = (float)(Math.PI / 180);
		public const float Rad2Deg = (float)(180 / Math.PI);

		public static int FloorToInt(float f) => (int)Math.Floor(f);
		public static int CeilToInt(float f) => (int)Math.Ceiling(f);
		public static float Pow(float f, float p) => (float)Math.Pow(f, p);
		public static float Cos(float f) => (float)Math.Cos(f);
		public static float Sin(float f) => (float)Math.Sin(f);
		public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
		public static float Sqrt(float f) => (float)Math.Sqrt(f);
		public static float Min(float a, float b) => Math.Min(a, b);
		public static float Clamp01(float f) => Math.Clamp(f, 0, 1);
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random();

		public static int Range(int min, int max) => random.Next(min, max);
		/// <summary>
		/// NextDouble never reaches 1, while Unity's Random.value can return 1.0 as well as 0.0.
		/// </summary>
		public static float value => (float)random.NextDouble();
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 rawPosition { get; set; }
		public Vector2 deltaPosition { get; set; }
	}

	/// <summary>
	/// Fed by the host before each frame; the button and wheel state lasts one frame.
	/// </summary>
	public static class Input
	{
		internal static bool down, up;

		public static Vector3 mousePosition { get; set; }
		public static Vector2 mouseScrollDelta { get; set; }
		public static Touch[] touches { get; set; } = new Touch[0];
		public static int touchCount => touches.Length;
		/// <summary>
		/// Only the left button (0) is fed. Buttons 1 and 2, which Unity reports, always give false
		/// here.
		/// </summary>
		public static bool GetMouseButtonDown(int button) => button == 0 && down;
		public static bool GetMouseButtonUp(int button) => button == 0 && up;

		public static void SetMouseButton(bool pressed, bool released)
		{
			down = pressed;
			up = released;
		}

		internal static void EndFrame()
		{
			down = up = false;
			mouseScrollDelta = new Vector2(0, 0);
		}
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public static class Screen
	{
		public static Resolution currentResolution { get; private set; } = new Resolution { width = 1080, height = 1920 };
		public static bool fullScreen { get; set; }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			currentResolution = new Resolution { width = width, height = height };
			fullScreen = fullscreen;
		}
	}

	public enum RuntimePlatform { WindowsPlayer, Android, LinuxPlayer }

	public static class Application
	{
		/// <summary>
		/// Fixed to LinuxPlayer whatever the machine, whereas Unity reports the platform the player
		/// runs on.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

		/// <summary>
		/// Raised by Quit; the host stops the player.
		/// </summary>
		public static event Action quitting;

		public static void Quit() => quitting?.Invoke();
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}
}
