using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Moves between the scenes by name (Title, Home, World, Board, Battle, Dorm, Atelier...).
/// </summary>
public class GameSceneManager : Singleton<GameSceneManager>
{
    public void LoadSceneLevel(string sceneName)
    {
        OnPreProcessNewScene();
        SceneManager.LoadScene(sceneName);
    }

    /// <summary>
    /// Runs before the next scene takes over: the cached characters move under the cache, which
    /// outlives the scene, so they are not destroyed with it.
    /// </summary>
    public void OnPreProcessNewScene()
    {
        if (Singleton<CharacterCache>.IsExist())
            Singleton<CharacterCache>.Instance.PrepareRecall();
    }

    public void GoHome()
    {
        LoadSceneLevel("Home");
    }

    public void GoTitle()
    {
        LoadSceneLevel("Title");
    }

    /// <summary>
    /// These dungeons open through Home's own buttons, which fetch their state before the scene.
    /// </summary>
    public void GoTowerDungeon()
    {
        HomeLogic.mThis.OnClickTowerDungeon();
    }

    public void GoDayofWeekDungeon()
    {
        HomeLogic.mThis.OnClickDayofWeekDungeon();
    }
}
