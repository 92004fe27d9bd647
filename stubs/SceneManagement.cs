// Stand-in for Unity's scene loading: the scenes are the host's list in Engine.Scenes, like Build
// Settings; the load happens on the next frame.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Engine.RequestScene(sceneBuildIndex);
    }
}
