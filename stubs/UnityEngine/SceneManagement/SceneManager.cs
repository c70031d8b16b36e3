// Stands in for UnityEngine.SceneManagement: the active scene's name and LoadSceneAsync (Engine loads at frame end).
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal string sceneName;

		public string name => sceneName;
	}

	public static class SceneManager
	{
		internal static string active = "";

		public static Scene GetActiveScene() {
			return new Scene { sceneName = active };
		}

		public static AsyncOperation LoadSceneAsync(string sceneName) {
			AsyncOperation op = new AsyncOperation();
			Engine.sceneLoads.Add(new KeyValuePair<string, AsyncOperation>(sceneName, op));
			return op;
		}
	}
}
