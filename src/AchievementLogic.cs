/*
 * Shows either the achievement list or the mission list, chosen by
 * GameDataManager.inst.m_AchievementSceneType, with the matching title and NPC portrait. Start
 * sets the title, then InitScene turns on one panel, refreshes its list and loads the character
 * sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AchievementLogic : SceneLogic<AchievementLogic>
{
    [SerializeField]
    private AchievementObjects achievementObjects;
    [SerializeField]
    private MissionObject missionObject;
    [SerializeField]
    private TapButtons tapButtons;
    [SerializeField]
    SceneTitle sceneTitle;
    [SerializeField]
    private Image characterImage;

    public  GameObject normalTapTutorialPanel;
    public GameObject tutorialRewardRecoveTutorialPanel;

    AchievementSceneType _type;
    List<string> _buttonNames = new List<string>();

    protected override void Start()
    {
        base.Start();

        if (GameDataManager.inst.m_AchievementSceneType == AchievementSceneType.Achivement)
        {
            sceneTitle.SetTitleImage(SceneName.achievement, this);
        }
        else
        {
            sceneTitle.SetTitleImage(SceneName.mission, this);
        }

        InitScene();
    }

    public void InitScene()
    {
        // The type is read again on every call, so calling InitScene after it changes swaps the
        // visible panel.
        _type = GameDataManager.inst.m_AchievementSceneType;
        _buttonNames.Clear();
        string characterName = string.Empty;

        if(AchievementSceneType.Achivement == _type)
        {
            achievementObjects.gameObject.SetActive(true);
            missionObject.gameObject.SetActive(false);
            achievementObjects.UpdateAchievementList();
            characterName = Datatable.Inst.dtUIImage.GetML("NPC_ACHIEVEMENT");
        }
        else
        {
            achievementObjects.gameObject.SetActive(false);
            missionObject.gameObject.SetActive(true);
            missionObject.UpdateMissionList();
            characterName = Datatable.Inst.dtUIImage.GetML("NPC_MISSION");
        }

        // The table value names an atlas and a sprite together; SetNativeSize then resizes the
        // image to that sprite's pixel size.
        characterImage.sprite = GetSprite(GameExtendsMethod.GetAtlasName(characterName), GameExtendsMethod.GetSpriteName(characterName));
        characterImage.SetNativeSize();

    }
}
