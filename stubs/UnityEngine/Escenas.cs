// Part of the stand-in for the Unity engine (see README.md): scene loading and Resources,
// both served from what the host registered with Motor.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public static class Resources
	{
		public static Object Load(string path) => Motor.Recurso(path);
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager
	{
		// The builder runs in the next frame; isDone turns true once its objects exist.
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			var op = new AsyncOperation();
			Motor.PideEscena(sceneName, op);
			return op;
		}
		public static bool UnloadScene(string sceneName) => Motor.DescargaEscena(sceneName);
	}
}
