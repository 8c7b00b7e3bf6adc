/*
 * Keeps an edge-of-screen marker pointing at a prop that is off camera. Awake hides the marker,
 * Init stores the prop and UI camera and picks the sprite from the prop's event type, and Start
 * moves the marker under the board UI. CheckVisible shows the marker and places it where a ray
 * from screen centre toward the prop meets a UICollision collider, clamped inside the parent.
 * FixedUpdate turns the back image toward the prop.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoardMarker : MonoBehaviour {
    [SerializeField]
    private Sprite bossSprite;
    [SerializeField]
    private Sprite dkSprite;
    [SerializeField]
    private Sprite rareBoxSprite;
    [SerializeField]
    private Sprite playerSprite;


    [SerializeField]
    private Image markerImage;
    [SerializeField]
    private Image backImage;

    private RectTransform backRt;

    private IPropObject m_PropObject;

    private Camera uiCamera;
    private Transform leftTf;
    private Transform rightTf;



    private RectTransform m_Trans;

    /// <summary>
    /// Bounds for anchoredPosition that keep the whole marker inside its parent, recomputed by
    /// UpdateMinMax before each clamp.
    /// </summary>
    private Vector2 m_MaxPos;
    private Vector2 m_MinPos;

    void Awake()
    {
        backRt = backImage.gameObject.GetComponent<RectTransform>();

        m_Trans = transform as RectTransform;

        gameObject.SetActive(false); // 안보이다가 보여야될때 온.
    }

    public void Init(IPropObject prop, Transform left, Transform right, Camera uiCamera)
    {
        m_PropObject = prop;
        leftTf = left;
        rightTf = right;
        this.uiCamera = uiCamera;

        DgEvent eventType = prop.GetPorpProperty().eventType;

        if (eventType == DgEvent.boss)
        {
            markerImage.sprite = bossSprite;
        }
        else if (eventType == DgEvent.dk)
        {
            markerImage.sprite = dkSprite;
        }
        else if (eventType == DgEvent.rarebox)
        {
            markerImage.sprite = rareBoxSprite;
        }
        else if (eventType == DgEvent.player)
        {
            markerImage.sprite = playerSprite;
        }
    }

    // Use this for initialization
    void Start () {
        // Passing false keeps the marker's local values, and being the first sibling draws it
        // behind the parent's other children.
        m_Trans.SetParent(BoardUI.mThis.transform, false);
        m_Trans.SetAsFirstSibling();
    }

    private void UpdateMinMax()
    {
        RectTransform parent = m_Trans.parent as RectTransform;
        if (parent != null)
        {
            // Example: a 1000x600 parent and an 80x80 marker give hw = hh = 40, so max is (460,
            // 260) and min is (-460, -260).
            float hw = m_Trans.sizeDelta.x * 0.5f;
            float hh = m_Trans.sizeDelta.y * 0.5f;
            m_MaxPos = new Vector2(parent.sizeDelta.x * 0.5f - hw, parent.sizeDelta.y * 0.5f - hh);
            // The lower y bound uses half the parent height, like the other three.
            m_MinPos = new Vector2(-parent.sizeDelta.x * 0.5f + hw, -parent.sizeDelta.y * 0.5f + hh);
        }
    }



    public void CheckVisible()
    {

        // A prop that is gone or has no transform hides the marker instead of being tracked.
        if (m_PropObject == null || m_PropObject.GetTransform() == null)
        {
            this.gameObject.SetActive(false);
            return;
        }

        // Viewport coordinates run from 0 to 1 across the main camera's view. A target strictly
        // inside both ranges is on screen and needs no marker, while one exactly on an edge still
        // gets one.
        Vector3 viewportPoint = Camera.main.WorldToViewportPoint(m_PropObject.GetTransform().position);
        // viewPort상에 있는 대상은 표시를 안 함. 
        if ((viewportPoint.x > 0 && viewportPoint.x < 1) && (viewportPoint.y > 0 && viewportPoint.y < 1))
        {
            this.gameObject.SetActive(false);
            return;
        }

        if (m_PropObject.GetPorpProperty().state != PropState.IDLE)
        {
            this.gameObject.SetActive(false);
            return;
        }

        this.gameObject.SetActive(true);

        Vector3 screenPos = Camera.main.WorldToScreenPoint(m_PropObject.GetTransform().position);
        // 대상의 Screen 위치.
        Vector2 worldPos = uiCamera.ScreenToWorldPoint(screenPos);
        // 대상의 World 위치.
        Vector2 centerPos = uiCamera.ScreenToWorldPoint(new Vector2(Screen.width * 0.5f, Screen.height * 0.5f));
        // 중앙을 기준으로.

        // 중심에서 대상에 이르는 rayCast.
        Vector2 direction = (worldPos - centerPos).normalized;
        // RaycastAll returns hits sorted by distance, so the first UICollision hit is the nearest
        // edge collider on the ray. With no such hit, the marker uses the target's own projected
        // position.
        RaycastHit2D[] hits = Physics2D.RaycastAll(centerPos, direction);

        bool hitSomething = false;

        foreach (RaycastHit2D hit in hits)
        {
            if (hit.collider.gameObject.layer == LayerMask.NameToLayer("UICollision"))
            {
                worldPos = hit.point;
                hitSomething = true;

                break; // 가장 가까운것만.
            }
        }

        Vector2 markerPos = ( m_Trans.parent as RectTransform).WorldToCanvasPosition(uiCamera, worldPos);

        if (hitSomething)
        {
            // The marker is pulled back by half its width, opposite to worldPos, so it sits inside
            // the edge instead of centred on it.
            Vector2 dir = -worldPos.normalized;

            markerPos += dir * m_Trans.sizeDelta.x * 0.5f;
        }

        // With the bounds above, a position of (700, -50) becomes (460, -50).
        UpdateMinMax();
        markerPos.x = Mathf.Clamp(markerPos.x, m_MinPos.x, m_MaxPos.x);
        markerPos.y = Mathf.Clamp(markerPos.y, m_MinPos.y, m_MaxPos.y);
            
        m_Trans.anchoredPosition = markerPos;

    }

    void FixedUpdate()
    {
        Vector3 screenPos = Camera.main.WorldToScreenPoint(m_PropObject.GetTransform().position);

        Vector3 thisScreenPos = uiCamera.WorldToScreenPoint(m_Trans.position);

        Vector3 diff = screenPos - thisScreenPos;
        diff.Normalize();
        // The back image's forward axis is aimed at the prop's screen position, so it turns toward
        // the target.
        backRt.transform.localRotation = Quaternion.LookRotation(diff, -Vector3.forward);
    }

    public void OnClick()
    {
        BoardCamera.mThis.FocusObject(m_PropObject.GetGameObject());
    }
}
