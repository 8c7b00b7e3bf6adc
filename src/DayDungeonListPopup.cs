using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The side panel of the day-of-week dungeon scene: the time left until the dungeons reset and the
/// way to the party editor.
/// </summary>
public class DayDungeonListPopup : MonoBehaviour
{
    [SerializeField]
    private Text timeText;

    public void SetTimeText(string text)
    {
        timeText.text = text;
    }

    /// <summary>
    /// The party is edited in the dorm; the back button there returns to this scene.
    /// </summary>
    public void TouchEditPartyButton()
    {
        GameDataManager.inst.m_BackSceneList.Add("DayDungeon");
        Singleton<GameSceneManager>.Instance.LoadSceneLevel("Dorm");
    }
}
