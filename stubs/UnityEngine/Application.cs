// Stand-in for Unity's Application: it stands in for the Windows desktop player that the scripts
// check for, so the platform is WindowsPlayer; Quit sends OnApplicationQuit and asks the host to end,
// OpenURL logs the address.
namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsPlayer = 2,
    }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.WindowsPlayer; }
        }

        public static void Quit()
        {
            Engine.Broadcast("OnApplicationQuit");
            Engine.QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL " + url);
        }
    }
}
