/*
 * A sort-order header button for Unity UI with three states: none, up and down. Clicks and the
 * SortDirection setter both go through OnChangeSortDirection. That method notifies
 * onChangeSortDirection and then either shows the matching arrow sprite or, for None, hides the
 * arrow image. Awake runs it once so the serialized direction is shown at start. Submit events do
 * nothing.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

[RequireComponent(typeof(Image))]
public class SortButton : Selectable, IEventSystemHandler, IPointerClickHandler, ISubmitHandler
{
    public enum SortDirectionType
    {
        None = 0,
        UpDirection,
        DownDirection
    }

    [SerializeField]
    private SortDirectionType m_SortDirection;

    [SerializeField]
    private Image m_DirectionImage;
    [SerializeField]
    private Sprite m_DownDirectionSprite;
    [SerializeField]
    private Sprite m_UpDirectionSprite;

    public Action<SortDirectionType> onChangeSortDirection;

    public void OnSubmit(BaseEventData eventData)
    {
    }

    public SortDirectionType SortDirection
    {
        get
        {
            return m_SortDirection;
        }
        // The callback runs before the field is stored, so listeners that read SortDirection
        // inside it see the previous direction.
        set { if (m_SortDirection != value) OnChangeSortDirection(value); m_SortDirection = value; }
    }

    protected override void Awake()
    {
        base.Awake();

        OnChangeSortDirection(m_SortDirection);
    }

    private void OnChangeSortDirection(SortDirectionType _dirType)
    {
        if (null != onChangeSortDirection)
        {
            onChangeSortDirection(_dirType);
        }

        switch(_dirType)
        {
            case SortDirectionType.DownDirection:
                // m_DirectionImage is used without a null check, so it must be assigned.
                m_DirectionImage.gameObject.SetActive(true);
                m_DirectionImage.sprite = m_DownDirectionSprite;
                break;

            case SortDirectionType.UpDirection:
                m_DirectionImage.gameObject.SetActive(true);
                m_DirectionImage.sprite = m_UpDirectionSprite;
                break;

            case SortDirectionType.None:
                m_DirectionImage.gameObject.SetActive(false);
                break;
        }

    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!IsActive() || !IsInteractable())
            return;
        // Down goes to Up and every other state goes to Down. From None, the first click gives
        // Down and later clicks alternate between Up and Down.
        if (m_SortDirection == SortDirectionType.DownDirection )
            m_SortDirection = SortDirectionType.UpDirection;
        
        else
            m_SortDirection= SortDirectionType.DownDirection;

        OnChangeSortDirection(m_SortDirection);
    }
}
