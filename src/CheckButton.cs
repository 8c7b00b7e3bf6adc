/*
 * A checkbox control for Unity UI. It keeps a checked flag and changes it in two ways: a pointer
 * click flips it, and the Checked setter assigns it. Both paths go through OnChangeCheck, which
 * first calls the onChecked listener and then swaps the frame sprite and shows or hides the check
 * mark. Submit events only write a log line and do not toggle the flag.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

[RequireComponent(typeof(Image))]
public class CheckButton : Selectable, IEventSystemHandler, IPointerClickHandler, ISubmitHandler
{
    [SerializeField]
    private Image m_CheckBoxFrameImg;
    [SerializeField]
    private Sprite m_UnCheckedFrameSprite;
    [SerializeField]
    private Sprite m_CheckedFrameSprite;
    [SerializeField]
    private Image m_CheckedMark;
    [SerializeField]
    private bool m_Checked;

    public bool Checked
    {
        get { return m_Checked; }
        // OnChangeCheck runs before m_Checked is assigned, so a listener that reads Checked inside
        // onChecked still sees the old value. Assigning the current value does nothing.
        set { if (m_Checked != value) OnChangeCheck(value); m_Checked = value; }
    }

    public Action<bool> onChecked;
    // Use this for initialization
    protected override void Start()
    {
        base.Start();
    }
    public void OnSubmit(BaseEventData eventData){
        Debug.Log("CheckButton OnSubmit");
    }
    public void OnPointerClick(PointerEventData eventData )
    {
        if (!IsActive() || !IsInteractable())
            return;
        // A click on an active, interactable control always flips the state and notifies, unlike the setter.
        m_Checked = !m_Checked;
        OnChangeCheck(m_Checked);
    }

    void OnChangeCheck(bool newState)
    {
        // Falls back to this object's own Image, which RequireComponent guarantees exists.
        if (null == m_CheckBoxFrameImg)
            m_CheckBoxFrameImg = GetComponent<Image>();

        if (null != onChecked)
        {
            onChecked(newState);
        }

        if (newState) //if checked
        {
            if (m_CheckedFrameSprite)
            {
                m_CheckBoxFrameImg.color = Color.white;
                m_CheckBoxFrameImg.sprite = m_CheckedFrameSprite;
            }

            if (m_CheckedMark)
                m_CheckedMark.gameObject.SetActive(true);
        }
        else // if uncheck
        {
            if (m_UnCheckedFrameSprite)
            {
                m_CheckBoxFrameImg.color = Color.white;
                m_CheckBoxFrameImg.sprite = m_UnCheckedFrameSprite;
            }
            else
            {
                // With no unchecked sprite, the frame keeps the checked sprite at alpha 0, so the
                // frame disappears instead of changing its look.
                m_CheckBoxFrameImg.sprite = m_CheckedFrameSprite;
                m_CheckBoxFrameImg.color = new Color(1f, 1f, 1f, 0f);
            }

            if (m_CheckedMark)
                m_CheckedMark.gameObject.SetActive(false);
        }
    }
}
