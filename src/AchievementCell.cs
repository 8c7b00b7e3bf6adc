/*
 * Fills one list row of the achievement or mission screen from table data and the player's
 * progress, and passes a claim tap back to the screen that owns the row. Call SetAchievemnetData
 * or SetMissionData first. Each one stores the id and callback that TouchReciveButton uses later,
 * fills the texts and reward sprite, and switches the row between the in-progress gauge and the
 * completed state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AchievementCell : MonoBehaviour
{
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text valueText;
    [SerializeField]
    private Text pointText;

    [SerializeField]
    private Text gaugeText;
    [SerializeField]
    private Text rewardCountText;
    [SerializeField]
    private Image thumbImage;
    [SerializeField]
    private Image currentGaugeImage;
    [SerializeField]
    private Image completeGaugeImage;
    [SerializeField]
    private Image clearImage;
    [SerializeField]
    private GaugeBar currentGaugeBar;
    [SerializeField]
    private Button reciveButton;
    [SerializeField]
    private GameObject pointObject;

    /// <summary>
    /// Set by whichever Set method ran last; TouchReciveButton passes _id to it.
    /// </summary>
    Action<int> _reciveCB;

    int _id;

    public void SetAchievemnetData (int id, ISceneLogic scene, Action<int> reciveCB)
    {
        _reciveCB = reciveCB;
        _id = id;

        // Static row from the achievement table; the player's own progress is read separately from
        // user.Achievements.
        _Datatable.Achievement row = Datatable.Inst.dtAchievement[_id];

        titleText.text = row.name;
        valueText.text = row.desc;
        pointText.text = row.achievementPoint.ToString();
        rewardCountText.text = row.rewardCount.ToString();

        string name = row.rewardThumb;
        // rewardThumb names the atlas and the sprite together; the two extension calls split it
        // for the scene's sprite lookup.
        thumbImage.sprite = scene.GetSprite(name.GetAtlasName(), name.GetSpriteName());

        LDHandler.User user = LDHandler.Inst.m_PlayUser;

        // Achievements carry points, so this group is shown here; SetMissionData hides it.
        pointObject.SetActive(true);

        if (user.Achievements.ContainsKey(id))
        {
            LDHandler.Achievement achievement = user.Achievements[_id];
            // A non-zero completeAt marks completion, and only then is the claim button
            // interactable and white.
            bool isComplete = achievement.completeAt != 0;
            reciveButton.interactable = isComplete;
            reciveButton.image.color = isComplete ? Color.white : Color.gray;
            reciveButton.GetComponentInChildren<Text>().color = isComplete ? Color.white : Color.gray;
            // This is separate from completion: the clear mark appears once receivedAt is
            // non-zero, so a completed but unclaimed entry shows an enabled button without the
            // mark.
            clearImage.gameObject.SetActive(achievement.receivedAt != 0);
            completeGaugeImage.gameObject.SetActive(isComplete);
            currentGaugeBar.gameObject.SetActive(!isComplete);

            if(isComplete)
            {
                gaugeText.text = Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_COMPLETE);
            }
            else
            {
                // Progress reads as current over target. For example, count 3 with row.count 10
                // gives "3/10", and the bar gets SetGauge(3, 10).
                gaugeText.text = string.Format("{0}/{1}", achievement.count, row.count);
            }

         
            if(!isComplete) currentGaugeBar.SetGauge(achievement.count, row.count);
        }
        else
        {
            // With no progress entry yet, the row shows 0 of the target, a disabled grey button
            // and no clear mark.
            reciveButton.interactable = false;
            reciveButton.image.color = Color.gray;
            reciveButton.GetComponentInChildren<Text>().color = Color.gray;
            clearImage.gameObject.SetActive(false);
            completeGaugeImage.gameObject.SetActive(false);
            currentGaugeBar.gameObject.SetActive(true);
            gaugeText.text = string.Format("{0}/{1}", 0, row.count);
            currentGaugeBar.SetGauge(0, row.count);
        }
    }

    public void SetMissionData(int id, ISceneLogic scene, Action<int> reciveCB)
    {
        _reciveCB = reciveCB;
        _id = id;

        LDHandler.User user = LDHandler.Inst.m_PlayUser;
        // Missions carry no achievement points, so the point group is hidden.
        pointObject.SetActive(false);

        // Unlike achievements there is no ContainsKey fallback, so id must already be a key in
        // user.Missions; the static row comes from the mission entry itself.
        LDHandler.Mission mission = user.Missions[_id];
        _Datatable.Mission row = mission.dtMission;

        titleText.text = row.name;
        valueText.text = row.desc;
        rewardCountText.text = row.rewardCount.ToString();

        string name = row.rewardThumb;
        thumbImage.sprite = scene.GetSprite(name.GetAtlasName(), name.GetSpriteName());

        bool isComplete = mission.completeAt != 0;
        reciveButton.interactable = isComplete;
        reciveButton.image.color = isComplete ? Color.white : Color.gray;
        reciveButton.GetComponentInChildren<Text>().color = isComplete ? Color.white : Color.gray;
        clearImage.gameObject.SetActive(mission.receivedAt != 0);
        completeGaugeImage.gameObject.SetActive(isComplete);
        currentGaugeBar.gameObject.SetActive(!isComplete);
        if (isComplete)
        {
            gaugeText.text = Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_COMPLETE);
        }
        else
        {
            gaugeText.text = string.Format("{0}/{1}", mission.count, row.count);
        }

        if (!isComplete) currentGaugeBar.SetGauge(mission.count, row.count);
    }

    public void TouchReciveButton()
    {
        // Does nothing if no callback was given.
        if(null != _reciveCB)
        {
            _reciveCB.Invoke(_id);
        }
    }
}
