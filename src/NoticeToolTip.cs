/*
 * A notice toast that fades out after three seconds and destroys itself. AttachTo slides it in
 * from the right, and ShiftDown pushes it lower to make room.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoticeToolTip : MonoBehaviour
{
    [SerializeField]
    Text m_TitleText;
    float m_fTargetY;
    int downID = 0;

    RectTransform m_Rect;
    void Awake()
    {
        m_Rect = GetComponent<RectTransform>();

        // After 3 s, alpha runs from 1 to 0 over 1 s, and then the object is destroyed.
        LeanTween.delayedCall(3, () =>
        {
            LeanTween.value(gameObject, 1, 0, 1).setOnUpdate((float x) =>
            {
                gameObject.GetOrAddComponent<CanvasGroup>().alpha = x;
            }).setOnComplete(()=>
            {
                Destroy(gameObject);
            });
        });
    }

    public NoticeToolTip AttachTo(Transform _parent)
    {
        _parent.AddChild(gameObject);
        // Starts one width to the right, for example x = 300 for a rect 300 wide, and then slides
        // to 0.
        m_Rect.localPosition = (Vector2)new Vector2(m_Rect.sizeDelta.x, 0);

        LeanTween.delayedCall(0.1f, () =>
        {
            Sounds.se_dungeon_clearMission();
            LeanTween.moveLocalX(gameObject, 0, 0.2f);
        });

        return this;
    }

    public NoticeToolTip SetTitle(string _text)
    {
        m_TitleText.text = _text;
        return this;
    }

    public void ShiftDown()
    {
        // Targets accumulate: with a height of 40, each call moves 52 lower. The earlier down
        // tween is cancelled, so the latest target wins.
        m_fTargetY -= (m_Rect.sizeDelta.y * 1.3f);
        LeanTween.cancel(gameObject, downID);
        var tr = LeanTween.moveLocalY(gameObject, m_fTargetY, 0.1f);
        downID = tr.uniqueId;
    }
}
