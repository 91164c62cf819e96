/*
 * Enumerations for scenes: begin or end event kinds, whether a scene is unloaded, disabled or
 * kept, and a scene's state.
 */
namespace SelleNix.SceneManagement
{
    public enum DirectEventType
    {
        Begin,
        End,
    }

    public enum SceneMode
    {
        Unload,
        Disable,
        Stay,
    }

    public enum SceneState
    {
        Enable,
        Disable,
        Active,
    }
}
