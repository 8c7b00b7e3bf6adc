/*
 * Lets the player pick the world map difficulty. When the panel is enabled, the normal and hard
 * buttons unlock only if the player has entries in the matching dungeon lists. Each difficulty
 * button stores level 1, 2 or 3 in GameDataManager, reloads area 1 at that level and relabels the
 * difficulty button. Choosing the current level only closes the panel.
 */
using System;
using Common.ResourceManager;
using UnityEngine;
using UnityEngine.UI;

public class WorldMapDifficultPanel : MonoBehaviour
{
    [SerializeField]
    private Button thisButton;
    [SerializeField]
    private Button easyButton;
    [SerializeField]
    private Button normalButton;
    [SerializeField]
    private Button hardButton;
    [SerializeField]
    private Button difficultButton;
    [SerializeField]
    private WorldMap worldMap;

    private string tempString;

    private void OnEnable()
    {
        // Each tier is checked again every time the panel is enabled, so a button unlocks on the
        // first enable after its list gains entries.
        if (LDHandler.Inst.m_PlayUser.DungeonNormal.Count <= 0)
        {
            normalButton.interactable = false;
            normalButton.GetComponentInChildren<Text>().color = Color.gray;
        }
        else
        {
            normalButton.interactable = true;
            normalButton.GetComponentInChildren<Text>().color = Color.white;
        }

        if (LDHandler.Inst.m_PlayUser.DungeonHard.Count <= 0)
        {
            hardButton.interactable = false;
            hardButton.GetComponentInChildren<Text>().color = Color.gray;
        }
        else
        {
            hardButton.interactable = true;
            hardButton.GetComponentInChildren<Text>().color = Color.white;
        }
    }

    public void TouchThisButton()
    {
        gameObject.SetActive(false);
    }

    public void TouchEasyButton()
    {
        if (GameDataManager.inst.m_DifficultyLevel == 1)
        {
            gameObject.SetActive(false);
            return;
        }

        GameDataManager.inst.m_DifficultyLevel = 1;
        // tempString must hold the new label before ReflashWorldMap runs, because that method
        // copies it onto the difficulty button.
        tempString = Datatable.Inst.dtUIText.GetML(TextConst.WORLDMAP_DIFFICULTY_EASY);
        ReflashWorldMap();
    }

    public void TouchNormalButton()
    {
        if (GameDataManager.inst.m_DifficultyLevel == 2)
        {
            gameObject.SetActive(false);
            return;
        }

        GameDataManager.inst.m_DifficultyLevel = 2;
        tempString = Datatable.Inst.dtUIText.GetML(TextConst.WORLDMAP_DIFFICULTY_NORMAL);
        ReflashWorldMap();
    }

    public void TouchHardButton()
    {
        if (GameDataManager.inst.m_DifficultyLevel == 3)
        {
            gameObject.SetActive(false);
            return;
        }

        GameDataManager.inst.m_DifficultyLevel = 3;
        tempString = Datatable.Inst.dtUIText.GetML(TextConst.WORLDMAP_DIFFICULTY_HARD);
        ReflashWorldMap();
    }

    /// <summary>
    /// Switching difficulty always restarts at area 1: the area id is reset before LoadArea, then
    /// the cached label is shown and the panel hides itself.
    /// </summary>
    private void ReflashWorldMap()
    {
        GameDataManager.inst.m_AreaID = 1;
        worldMap.LoadArea(1, GameDataManager.inst.m_DifficultyLevel);
        difficultButton.GetComponentInChildren<Text>().text = tempString;
        gameObject.SetActive(false);
    }
}
