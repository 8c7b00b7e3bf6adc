/*
 * A singleton orthographic board camera that sizes itself from the game settings scaled by screen
 * aspect, zooms by pinch or scroll wheel, and in LateUpdate eases toward a followed or focused
 * target. SetBounds sets the clamp range and centres the camera. Until SetBounds runs, both bounds
 * are zero, so SetPosition pins the camera to the origin and Drag moves nothing. BeginDrag
 * switches to user mode, which stops tracking until FollowObject or FocusObject is called again.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class BoardCamera : MonoSingle<BoardCamera>
{
    CameraMode cameraMode;

    public float m_PixelsperDpi;

    float orthoZoomSpeed = 20f;
    float m_TargetSize = 360;

    Vector2 MaxPos;
    Vector2 MinPos;

    // Smoothing Variables
    float xSmooth = 8f;
    float ySmooth = 8f;

    // Player Variables
    Transform targetTf;
    bool isXScroll, isYScroll;
    private Camera m_Camera;

    // 시작시 카메라 뷰포트에 맞게 조정
    void Start()
    {
        GetComponent<Camera>().orthographicSize = m_TargetSize = ControlCameraSize(GameSetting.Inst.BoardCameraZoomInit);
    }

    // 뷰포트 크기에 맞게 카메라 크기 조정
    private float ControlCameraSize(float BaseValue)
    {
        float xx = GetComponent<Camera>().aspect;
        // 1.7777778 is 16/9, so the base size holds at 16:9. At aspect 1.333 a base of 360 becomes
        // 480, which keeps the visible width at 1280.
        return BaseValue * (1.7777778f / xx);
    }

    protected override void Awake()
    {
        base.Awake();
        m_Camera = GetComponent<Camera>();
    }

    // 따라갈 대상 세팅
    public void FollowObject(GameObject obj)
    {
        targetTf = obj.transform;
        cameraMode = CameraMode.Follow;
    }

    // 대상을 한 번 비출 때 세팅
    public void FocusObject(GameObject obj)
    {
        targetTf = obj.transform;
        cameraMode = CameraMode.Focus;
    }

    // 카메라가 향할 수 있는 공간 영역처리(Bounds)
    public void SetBounds( float minX, float minY, float maxX, float maxY )
    {
        // 카메라 초기 위치 설정.
        float cameraX = (minX + maxX) / 2.0f;
        float cameraY = (minY + maxY) / 2.0f;

        // 카메라 최대, 최소 위치 설정.
        MaxPos = new Vector2( maxX, maxY );
        MinPos = new Vector2( minX, minY );

        // An axis scrolls only when its max exceeds its min. Equal bounds lock that axis for both
        // tracking and dragging.
        isXScroll = MaxPos.x > MinPos.x;
        isYScroll = MaxPos.y > MinPos.y;

        // 카메라 위치.
        transform.position = new Vector3( cameraX, cameraY, this.transform.position.z );
    }

    void LateUpdate()
    {
        // 줌
        Zoom();

        // 따라가는 물체
        if (cameraMode == CameraMode.Follow || cameraMode == CameraMode.Focus)
            TrackPlayer();
    }

    // 줌
    void Zoom()
    {
        // This is the geometric mean of the screen sides in inches. Dividing zoom input by it
        // gives smaller steps on larger screens.
        float dpi = Mathf.Sqrt(Screen.width * Screen.height) / Screen.dpi;
        // Pinch zoom runs only on mobile after the tutorial is cleared. Every other case reads the
        // scroll wheel.
        if (Application.isMobilePlatform && Singleton<TutorialManager>.Instance.isClearTutorial)
        {
            if (Input.touchCount == 2)
            {
                Touch touchZero = Input.GetTouch(0);
                Touch touchOne = Input.GetTouch(1);

                Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
                Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

                float prevMagnitude = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                float currentMagnitude = (touchZero.position - touchOne.position).magnitude;

                // This is positive when the fingers move together, which raises the size and zooms
                // out.
                float difference = prevMagnitude - currentMagnitude;

                m_TargetSize += difference * orthoZoomSpeed / dpi;
            }
        }
        else
        {
            var delta = Input.mouseScrollDelta;
            if (delta.y != 0f)
                m_TargetSize += Input.mouseScrollDelta.y * orthoZoomSpeed / dpi;
        }
        m_PixelsperDpi = dpi;
        // The clamp limits are scaled by aspect like the initial size. The real size then closes a
        // deltaTime*10 fraction of the gap each frame.
        m_TargetSize = Mathf.Clamp(m_TargetSize, ControlCameraSize(GameSetting.Inst.BoardCameraZoomMin), ControlCameraSize(GameSetting.Inst.BoardCameraZoomMax));
        m_Camera.orthographicSize = Mathf.Lerp(m_Camera.orthographicSize, m_TargetSize, Time.deltaTime * 10);
    }

    // 따라가는 물체
    void TrackPlayer()
    {
        if (targetTf == null)
            return;

        float xPos = targetTf.position.x; // 트랙 대상 X좌표
        float yPos = targetTf.position.y; // 트랙 대상 Y좌표

        // X좌표 이동
        if (isXScroll)
            xPos = Mathf.Lerp(transform.position.x, targetTf.position.x, xSmooth * Time.deltaTime);

        // Y좌표 이동
        if (isYScroll)
            yPos = Mathf.Lerp(transform.position.y, targetTf.position.y, ySmooth * Time.deltaTime);

        SetPosition(xPos, yPos, transform.position.z);
    }

    public void SetPosition(float _x, float _y, float _z)
    {
        // Bounds 범위 안에 있도록 x, y값 조정
        _x = Mathf.Clamp(_x, MinPos.x, MaxPos.x);
        _y = Mathf.Clamp(_y, MinPos.y, MaxPos.y);
        // The _z argument is ignored, and the current z is kept.
        transform.position = new Vector3(_x, _y, this.transform.position.z);
    }

    public void Drag(Vector2 delta)
    {
        float xx = transform.position.x;
        float yy = transform.position.y;

        if (isXScroll)
        {
            // Subtracting the delta moves the camera opposite to the drag, and each scrolling axis
            // is clamped to the bounds.
            xx -= delta.x;
            xx = Mathf.Clamp(xx, MinPos.x, MaxPos.x);
        }
        if (isYScroll)
        {
            yy -= delta.y;
            yy = Mathf.Clamp(yy, MinPos.y, MaxPos.y);
        }
        transform.position = new Vector3(xx, yy, this.transform.position.z);
    }

    public void BeginDrag()
    {
        cameraMode = CameraMode.User;
    }
    public void EndDrag()
    {
    }
}
