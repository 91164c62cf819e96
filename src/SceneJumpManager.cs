/*
 * The Unity scene the UI runs in: current is its name (UIScene names it when a page can't be found).
 */
using UnityEngine.SceneManagement;

public static class SceneJumpManager
{
    public static string current
    {
        get { return SceneManager.GetActiveScene().name; }
    }
}
