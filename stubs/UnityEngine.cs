// A plain stand-in for the game engine, with only the members called here. It renders nothing.
global using Matrix4x4 = System.Numerics.Matrix4x4;
global using Mathf = System.MathF;
using System.Reflection;

namespace UnityEngine
{
	public class ExecuteInEditMode : Attribute { }
	public class RequireComponent (Type type) : Attribute { }
	public class AddComponentMenu (string menuName) : Attribute { }
	public class RangeAttribute (float min, float max) : Attribute { }
	public enum DepthTextureMode { None, Depth }

	public class Object
	{
		public static implicit operator bool (Object o) => o is not null;
	}

	public class GameObject
	{
		public List<MonoBehaviour> components = new ();

		public T AddComponent<T> () where T : MonoBehaviour, new()
		{
			T component = new T { gameObject = this };
			components.Add (component);
			component.SendMessage ("OnEnable");
			return component;
		}
	}

	public class MonoBehaviour : Object
	{
		public GameObject gameObject;
		private bool isEnabled = true;

		public bool enabled {
			get => isEnabled;
			set { isEnabled = value; SendMessage (value ? "OnEnable" : "OnDisable"); }
		}

		public T GetComponent<T> () => gameObject.components.OfType<T> ().FirstOrDefault ();

		/// <summary>
		/// Calls the method only on this component and skips it silently if it is missing, unlike
		/// Unity, which sends the message to every MonoBehaviour on the GameObject.
		/// </summary>
		public void SendMessage (string methodName, params object[] args) =>
			GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke (this, args);
	}

	public class Camera : MonoBehaviour
	{
		public delegate void CameraCallback (Camera cam);
		public static CameraCallback onPreCull;

		public DepthTextureMode depthTextureMode;
		public int pixelWidth, pixelHeight;
		public Matrix4x4 projectionMatrix = Matrix4x4.Identity;

		/// <summary>
		/// Resets to identity, unlike Unity, which rebuilds the projection from the camera's own
		/// settings.
		/// </summary>
		public void ResetProjectionMatrix () => projectionMatrix = Matrix4x4.Identity;
	}

	public record struct Vector2 (float x, float y)
	{
		public static Vector2 operator / (Vector2 v, float d) => new (v.x / d, v.y / d);
	}

	public record struct Vector4 (float x, float y, float z, float w)
	{
		public static Vector4 zero => new ();
		public static Vector4 operator * (Vector4 v, float d) => new (v.x * d, v.y * d, v.z * d, v.w * d);
		public static Vector4 operator / (Vector4 v, float d) => new (v.x / d, v.y / d, v.z / d, v.w / d);
		public override string ToString () => $"({x}, {y}, {z}, {w})";
	}

	public class Texture2D { }
	public class Shader { }

	public class Material (Shader shader)
	{
		public Dictionary<string, object> properties = new ();

		public void SetVector (string name, Vector4 value) => properties[name] = value;
		public void SetTexture (string name, Texture2D value) => properties[name] = value;
	}

	// Holds no pixels: records the material of the last Blit.
	public class RenderTexture
	{
		public Material material;
	}

	public static class Graphics
	{
		public static void Blit (RenderTexture source, RenderTexture destination, Material material = null) =>
			destination.material = material;
	}
}
