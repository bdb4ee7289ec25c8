// Part of the stand-in for the Unity engine (see README.md): the inert parts. Audio, cameras,
// rendering, physics, particles, animation and the GUI overlay keep the values set on them
// and draw or simulate nothing; the platform calls (URLs, JavaScript, Java, quitting) are
// logged; Debug writes to standard error.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	// ---------------- audio ----------------

	public sealed class AudioClip : Object
	{
		public float length { get; private set; }
		// A blank clip lasting lengthSamples / frequency seconds.
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
			=> new AudioClip { name = name, length = (float)lengthSamples / frequency };
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public float pitch { get; set; } = 1;
		public void Play() { }
		public void Stop() { }
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1;
	}

	// ---------------- cameras and rendering ----------------

	public sealed class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60;
		public float nearClipPlane { get; set; } = 0.3f;
		public float orthographicSize { get; set; } = 5;
		public float aspect => (float)Screen.width / Screen.height;

		// Perspective: viewport (0..1, 0..1) at depth z in front of the camera.
		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			float alto = p.z * MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			return transform.position + transform.rotation * new Vector3((p.x * 2 - 1) * alto * aspect, (p.y * 2 - 1) * alto, p.z);
		}
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }
	public sealed class ParticleSystemRenderer : Renderer { }

	public class Texture : Object { }
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
	}

	public sealed class Sprite : Object
	{
		Sprite() { }
		// A blank placeholder: nothing is drawn.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite();
	}

	// ---------------- physics ----------------

	public class Rigidbody : Component
	{
		// As in the engine, a kinematic body ignores velocities set on it, and a body put to sleep stops.
		Vector3 v, av;
		public Vector3 velocity { get => v; set { if (!isKinematic) v = value; } }
		public Vector3 angularVelocity { get => av; set { if (!isKinematic) av = value; } }
		public Vector3 position { get => transform.position; set => transform.position = value; }
		public bool isKinematic { get; set; }
		public float drag { get; set; }
		public float mass { get; set; } = 1;
		public void AddForce(Vector3 force) { }
		public void AddTorque(Vector3 torque) { }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { }
		public void Sleep() { v = av = Vector3.zero; }
		public void WakeUp() { }
	}

	public class PhysicMaterial : Object
	{
		public float dynamicFriction { get; set; } = 0.6f;
	}

	public class Collider : Component
	{
		public PhysicMaterial material { get; set; }
		public bool isTrigger { get; set; }
	}

	public class BoxCollider : Collider { }

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float height { get; set; } = 2;
	}

	public class Collider2D : Behaviour
	{
		public bool OverlapPoint(Vector2 point) => false;
	}

	// What OnCollisionEnter receives; the host fills in the other object's collider.
	public class Collision
	{
		public Collider collider { get; set; }
		public GameObject gameObject => collider?.gameObject;
		public Transform transform => collider?.transform;
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = default; return false; }
	}

	// ---------------- particles and animation ----------------

	public sealed class ParticleSystem : Component
	{
		public struct Particle { }
		public void Play() { }
		public void Play(bool withChildren) { }
		public void Stop(bool withChildren) { }
		public void Simulate(float t) { }
		public void Simulate(float t, bool withChildren, bool restart) { }
		public int GetParticles(Particle[] particles) => 0;
	}

	public sealed class AnimationClip : Object
	{
		// Settable, so the host can give inspector clips their length.
		public float length { get; set; }
	}

	public sealed class Animation : Behaviour
	{
		public AnimationClip clip { get; set; }
		public bool Play() => clip != null;
	}

	public class Animator : Behaviour
	{
		public void SetTrigger(string name) { }
		public void ResetTrigger(string name) { }
		public void SetFloat(string name, float value, float dampTime, float deltaTime) { }
	}

	// ---------------- UI support and overlays ----------------

	public sealed class TextGenerator
	{
		public int fontSizeUsedForBestFit { get; set; }
	}

	public struct UIVertex
	{
		public Vector3 position;
		public Color32 color;
	}

	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
		/// <summary>Set by the host: the next GUI.Button with this text returns true once.</summary>
		public static string BotonPulsado;

		public static bool Button(Rect position, string text)
		{
			if (BotonPulsado == null || text != BotonPulsado) return false;
			BotonPulsado = null;
			return true;
		}
		public static void Label(Rect position, string text) { }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;
		public static void DrawSphere(Vector3 center, float radius) { }
	}

	public static class Debug
	{
		public static void Log(object message) => Console.Error.WriteLine(message ?? "Null");
		public static void LogWarning(object message) => Console.Error.WriteLine("WARNING " + (message ?? "Null"));
		public static void LogError(object message) => Console.Error.WriteLine("ERROR " + (message ?? "Null"));
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	// ---------------- platform ----------------

	public static class Application
	{
		public static string version { get; set; } = "1.0";
		/// <summary>Set by Quit; the host ends when it reads true.</summary>
		public static bool salidaPedida;

		public static void OpenURL(string url) => Debug.Log("Application.OpenURL " + url);
		public static void ExternalEval(string script) => Debug.Log("Application.ExternalEval " + script);
		public static void Quit() { Debug.Log("Application.Quit"); salidaPedida = true; }
	}

	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
	}

	public static class SystemInfo
	{
		// Stable on one machine and user, like a device id.
		public static string deviceUniqueIdentifier { get; } = Convert.ToHexString(
			SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();
	}

	// The Android device: only the apps the host names (Motor.AppsInstaladas) are installed; every call is logged.
	public class AndroidJavaObject : IDisposable
	{
		readonly string clase;
		public AndroidJavaObject(string className, params object[] args) { clase = className; }

		public void CallStatic(string methodName, params object[] args) => Registra(methodName, args);
		// compruebaApp(activity, bundle) answers whether that bundle is installed; other calls answer nothing.
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			Registra(methodName, args);
			return methodName == "compruebaApp" ? (ReturnType)(object)Motor.AppsInstaladas.Contains(args[1] as string) : default;
		}
		public FieldType GetStatic<FieldType>(string fieldName)
			=> typeof(FieldType) == typeof(AndroidJavaObject) ? (FieldType)(object)new AndroidJavaObject(clase + "." + fieldName) : default;

		void Registra(string metodo, object[] args)
			=> Debug.Log($"Android {clase}.{metodo}({string.Join(", ", (args ?? new object[0]).Select(a => a?.ToString() ?? "null"))})");
		public override string ToString() => clase;
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	// ---------------- inspector attributes ----------------

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
	public sealed class HideInInspector : Attribute { }
	public sealed class ExecuteInEditMode : Attribute { }
	public abstract class PropertyAttribute : Attribute { }
	public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
	public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
	public class SpaceAttribute : PropertyAttribute { }
	public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type[] tipos;
		public RequireComponent(Type requiredComponent) { tipos = new[] { requiredComponent }; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { tipos = new[] { requiredComponent, requiredComponent2 }; }
	}
}

// Namespaces the code imports without using anything from them.
namespace UnityEngine.Audio { public class AudioMixer : Object { } }
namespace UnityEngine.Networking { public class UnityWebRequest { } }
namespace UnityEngine.SocialPlatforms { public interface ISocialPlatform { } }
