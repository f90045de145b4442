// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity engine): loads the scenes that the host registers.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.QueueLoad(sceneName, mode == LoadSceneMode.Additive); }
        public static Scene GetActiveScene() { return new Scene(Engine.activeScene); }
    }
}
