/*
 * Shows an NPC portrait, name and dialog text, and slides them in when the panel was hidden. It
 * also keeps the notice text placed below the dialog as the dialog's height changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class NpcDialog : MonoBehaviour
{
    [SerializeField]
    Image m_Image;
    [SerializeField]
    GameObject m_Dialog;
    [SerializeField]
    Text m_NameText;
    [SerializeField]
    Text m_DialogText;
    [SerializeField]
    Text m_NoticeText;

    /// <summary>
    /// The value -1000 marks that the notice text's starting y has not been captured yet.
    /// </summary>
    float _originalPositionY = -1000;

    public void Show(string _npcSpriteStr, string _npcNameText, string _DialogText, string _NoticeText, bool isShowAnimation = true)
    {
        if (isShowAnimation)
        {
            if (gameObject.activeSelf == false)
                {
                gameObject.SetActive(true);
                // Only an inactive panel animates: the image and dialog jump to x -500, then ease
                // out to -50 over 0.2 s.
                m_Image.transform.SetLocalPosX(-500);
                m_Dialog.transform.SetLocalPosX(-500);
                LeanTween.moveLocalX(m_Image.gameObject, -50, 0.2f).setEase(LeanTweenType.easeOutExpo);
                LeanTween.moveLocalX(m_Dialog.gameObject, -50, 0.2f).setEase(LeanTweenType.easeOutExpo);
            }
        }
        else
        {
            if(gameObject.activeSelf == false)
            {
                gameObject.SetActive(true);
            }
        }

        //현재 알림창 높이
        m_DialogText.text = "test";
        // The height of the short text set just above is the baseline for measuring how much
        // taller the real text is.
        var originY = m_DialogText.preferredHeight;

        m_Image.sprite = MonoSingle<InventoryLogic>.mThis.GetSprite(GameExtendsMethod.GetAtlasName(_npcSpriteStr), GameExtendsMethod.GetSpriteName(_npcSpriteStr));
        m_NameText.text = _npcNameText;
        m_DialogText.text = _DialogText;

        //최초에만 값을 저장해준다.
        if (_originalPositionY == -1000)
        {
            // The notice text's starting y is captured once, so later calls offset from the same
            // base instead of compounding.
            _originalPositionY = m_NoticeText.transform.localPosition.y;
        }
        // Example: a baseline height of 30 and a real height of 90 give 60, so the notice text
        // moves 60 below its captured y.
        originY = m_DialogText.preferredHeight - originY;
        m_NoticeText.transform.SetLocalPosY(_originalPositionY - originY);
        m_NoticeText.text = _NoticeText;

        
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
