// Stand-in for Unity's UnityEngine.SceneManagement and AsyncOperation (loads run in EngineHost.Step).
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() => new Scene { name = EngineHost.activeScene };
		public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);
		/// <summary>
		/// The mode argument is ignored here; Unity's additive load keeps the scenes already open.
		/// </summary>
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
		{
			var op = new AsyncOperation();
			if (!EngineHost.HasScene(sceneName)) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
			else { EngineHost.pendingScene = sceneName; EngineHost.pendingOps.Add(op); }
			return op;
		}
	}
}
