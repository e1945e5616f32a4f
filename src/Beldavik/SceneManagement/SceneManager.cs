namespace Beldavik.SceneManagement
{
    /// <summary>
    /// The game's view of the loaded scenes.
    /// </summary>
    public static class SceneManager
    {
        /// <summary>
        /// Name of the active scene.
        /// </summary>
        public static string ActiveSceneName
        {
            get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; }
        }
    }
}
