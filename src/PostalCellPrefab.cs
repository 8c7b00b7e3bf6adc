using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One mail of the mailbox: sender, message and reward icon, with the button that receives it.
/// </summary>
public class PostalCellPrefab : MonoBehaviour
{
    [SerializeField]
    private Image thumbImage;
    [SerializeField]
    private Text senderText;
    [SerializeField]
    private Text messageText;
    [SerializeField]
    private Button reciveButton;

    /// <summary>
    /// The receive button hands the mail's uuid to reciveCB; cells are reused, so the old listener
    /// is cleared first.
    /// </summary>
    public void SetData(LDHandler.Postal postal, ISceneLogic scene, Action<string> reciveCB)
    {
        senderText.text = postal.senderName;
        messageText.text = string.IsNullOrEmpty(postal.rewardMessage) ? postal.message : postal.rewardMessage;
        if (!string.IsNullOrEmpty(postal.rewardThumbnail))
            thumbImage.sprite = scene.GetSprite(postal.rewardThumbnail.GetAtlasName(), postal.rewardThumbnail.GetSpriteName());

        string uuid = postal.uuid;
        reciveButton.onClick.RemoveAllListeners();
        reciveButton.onClick.AddListener(() =>
        {
            reciveCB(uuid);
            Sounds.click();
        });
    }
}
