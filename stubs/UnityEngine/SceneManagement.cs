// Stand-in for Unity's scene manager: the scenes a host registered, by name or build index.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;

        public Scene(int index)
        {
            buildIndex = index;
        }

        public string name { get { return buildIndex == Host.DontDestroy ? "DontDestroyOnLoad" : Host.sceneNames[buildIndex]; } }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene(Host.activeScene);
        }

        public static void LoadScene(string sceneName)
        {
            LoadSceneAsync(sceneName);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Host.Load(sceneBuildIndex);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            // An unregistered name passes -1 to Host.Load here; Unity logs an error instead.
            return Host.Load(Host.sceneNames.IndexOf(sceneName));
        }
    }
}
