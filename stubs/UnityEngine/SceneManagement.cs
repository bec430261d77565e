// Stand-in for Unity's UnityEngine.SceneManagement (engine not available here): the scripts import it but call nothing.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}
