// Stand-in for Unity's SceneManager: a load takes effect at the end of the frame; the host
// registers a builder for each scene name (Engine.RegisterScene).
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Engine.RequestSceneLoad(sceneName);
        }
    }
}
