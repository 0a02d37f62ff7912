using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The Game scene and the tutorial scenes.
/// </summary>
public static class GameScenes
{
    public static void Register()
    {
        SceneManager.AddScene("Game", () => { });
        SceneManager.AddScene("SceneHowTo", () => { });
        SceneManager.AddScene("SceneHowToDirections", () => { });
        SceneManager.AddScene("SceneHowToBrick", () => { });
        SceneManager.AddScene("SceneHowToPi", () => { });
    }
}
