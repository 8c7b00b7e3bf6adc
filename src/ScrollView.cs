/*
 * Builds and manages a list or grid of cells inside a Unity ScrollRect, creating them through
 * caller-supplied delegates and sizing the content rect to fit. A reload empties cellObjList,
 * calls makeCellDelegate for each index up to countOfCellDelegate, resizes the content, and then
 * resets the position and the custom scrollbar images; the async variant spreads cell creation
 * over frames. ScrollRect.onValueChanged drives the optional features: MoveScrollBar moves the bar
 * images, CheckMoreScrollCB arms pull-to-load flags that OnPointerUp turns into callbacks,
 * MoveCenter clamps snap paging, and SetCellDisableAtScrollCB hands the cells to a caller. Snap
 * paging also relies on OnDrag and OnEndDrag and needs InitSnapDrag after the cells exist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

#pragma warning disable 649

public class ScrollView : Selectable, IDragHandler, IEndDragHandler {

    //------------------------------------------------------------------
    // UnityLayerInspector 연결 부분
    [SerializeField]
    private RectTransform thisRectTransform;

    /// <summary>
    /// Unity Layer상에 있는 Cell들의 부모를 설정
    /// </summary>
    [SerializeField]
    private RectTransform contentsRectTransform;

    /// <summary>
    /// cell 프리팹
    /// </summary>
    [SerializeField]
    private GameObject cellPreb;

    /// <summary>
    /// scroll grid view 세팅용
    /// </summary>
    [SerializeField]
    private GridLayoutGroup _gridLayoutGroup;
    /// <summary>
    /// Exposes the serialized grid, which MoveCellAtIndex, RollUpScrollView and SetScrollViewValue
    /// use; SetContentsSizeDelta and InitSnapDrag instead read the GridLayoutGroup on the content
    /// rect.
    /// </summary>
    public GridLayoutGroup gridLayoutGroup { get { return _gridLayoutGroup; } }

    /// <summary>
    /// scroll bar
    /// </summary>
    [SerializeField]
    private Image horizontalBarImage;

    /// <summary>
    /// scroll bar
    /// </summary>
    [SerializeField]
    private Image verticalBarImage;

    /// <summary>
    /// Scroll이 가능한 캔버스 캡처용
    /// </summary>
    [SerializeField]
    private Canvas targetCanvas;

    //------------------------------------------------------------------
    // 외부 입력용 함수
    /// <summary>
    ///  Cell을 어떻게 만들지에 대한 정보 입력 delegate
    /// cell 프리팹(preb)의 RectTransform, GameObject, index를 넘겨줌, return은 생성된 Cell의 GameObject를 넘겨줌
    /// </summary>
    public MakeCellDelegateMethod makeCellDelegate;
    /// <summary>
    /// Implementations must parent the new cell under contentsRectTransform themselves, because
    /// insertAt only records the returned object in cellObjList at the given index.
    /// </summary>
    public delegate GameObject MakeCellDelegateMethod(RectTransform contentsRectTransform, GameObject cellPreb, Int32 index);

    /// <summary>
    /// Cell이 몇개인지에 대한 정보 입력 delegate, return은 Cell 갯수를 넘겨줌
    /// </summary>
    public CountOfCellDelegateMethord countOfCellDelegate;
    public delegate Int32 CountOfCellDelegateMethord();

    /// <summary>
    /// Invoked from OnDrag with the new snap page index whenever the nearest snap point changes;
    /// InitSnapDrag assigns it.
    /// </summary>
    public Action<int> cellIndexChangeCB;

    /// <summary>
    /// When true, grid sizing only enlarges the content along the scroll axis and keeps any larger
    /// size already set; when false, the computed size replaces it.
    /// </summary>
    public bool isInitOriginalContentWith = false;

    //------------------------------------------------------------------
    // 리로드시 필요한 변수들

    /// <summary>
    /// insert remove reload시 cell 제거,검색에 사용
    /// </summary>
    private List<GameObject> cellObjList = new List<GameObject>();
    /// <summary>
    /// Turns the bar images on; InitScrollBar also requires the content to be larger than the
    /// viewport before it shows a bar.
    /// </summary>
    public bool isUseScrollBar = true;

    // 삭제용 delegate
    private Action<UnityEngine.Object, int> m_DestoryDelegate;

    Action _moreBottomScrollCB;
    Action _moreTopScrollCB;

    /// <summary>
    /// Fraction of the viewport size the content must be pulled past an end before
    /// CheckMoreScrollCB arms a more-scroll callback; with 0.2 and a viewport 600 px tall, the
    /// threshold is 120 px.
    /// </summary>
    public float moreScrollingTargetRate = 0.2f; //모두 보였을때 기준 20%에 해당하는 스크롤을(Pixel) 움직였는지에 대한 값

    bool _isCheckBottomMoreScroll = false;
    bool _isCheckTopMoreScroll = false;

    /// <summary>
    /// Position to restore on the next reload, with -1 meaning none; InitScrollBar and
    /// AsyncReloadRoutine apply it when set and then put it back to -1.
    /// </summary>
    float _moreScrollBeforeValue = -1f;

    /// <summary>
    /// Selects the mode of SetContentsSizeDelta: it sums each cell's LayoutElement minimum size
    /// instead of computing grid lines.
    /// </summary>
    bool isVariableCellSize = false;

    private ScrollRect _thisScrollRect;

    /// <summary>
    /// Vertical 이던 Horizon 이던 Layout에 대한 ScrollRect(Unity에 정의되어 있는)
    /// </summary>
    public ScrollRect ThisScrollRect
    {
        // Looked up once and cached; CheckMoreScrollCB reads the backing field directly, and
        // SetMoreScroll fills that field through this getter before it registers the callback.
        get
        {
            if (_thisScrollRect == null)
            {
                _thisScrollRect = GetComponent<ScrollRect>();
            }
            return _thisScrollRect;
        }

    }

    // -----------------------------------------------------------------
    // ScrollBar Data
    private float _scrollBarWidth;
    private float _scrollBarHeight;

    // ScrollBar 최소 사이즈
    private float _scrollBarMiniumSize = 54;

    // ContentBottomMoveSize
    private float _scrollViewBottomPadding = 10;

    private Int32 _constraintCount;
    /// <summary>
    /// Number of rows or columns needed for the current cell count; it is computed only in grid
    /// mode and is passed to the disable-scroll callback.
    /// </summary>
    private Int32 _lineCount;


    /// <summary>
    /// more scroll callback
    /// </summary>
    /// <param name="topMoreScrollCB"></param>
    /// <param name="bottomMoreScrollCB"></param>
    public void SetMoreScroll(Action topMoreScrollCB, Action bottomMoreScrollCB)
    {
        // Removing the listener first keeps repeated SetMoreScroll calls from registering
        // CheckMoreScrollCB twice.
        ThisScrollRect.onValueChanged.RemoveListener(CheckMoreScrollCB);
        ThisScrollRect.onValueChanged.AddListener(CheckMoreScrollCB);
        _moreTopScrollCB = topMoreScrollCB;
        _moreBottomScrollCB = bottomMoreScrollCB;
    }

    //-----------------------------------------------------------------
    // 외부 함수들

    //-----------------------------------------------------------------
    // Reload Async

    /// <summary>
    /// Async Reload용 함수
    /// </summary>
    /// <param name="cellCount">Cell 몇개 마다 Frame을 끊을지에 대한 세팅</param>
    /// <param name="endCB">Cell 생성이 끝난 후 실행할 CallBackFunction</param>
    /// <returns></returns>
    /// <example>
    /// GetComponent<ScrollView>().AsyncReload(20); Cell 20개당 Frame을 끊음
    /// </example>
    public Coroutine AsyncReload(Int32 cellCount, Action endCB = null)
    {
        // Stopping every coroutine cancels an earlier async reload and any pending delayed end
        // callback, so only the newest reload keeps creating cells.
        StopAllCoroutines();

        return StartCoroutine(AsyncReloadRoutine(cellCount, endCB));
    }

    /// <summary>
    /// Async Reload 실행 루틴
    /// </summary>
    /// <param name="cellCount">Cell 몇개 마다 Frame을 끊을지에 대한 세팅</param>
    /// <param name="endCB">Cell 생성이 끝난 후 실행할 CallBackFunction</param>
    /// <returns></returns>
    IEnumerator AsyncReloadRoutine(Int32 cellCount, Action endCB = null)
    {
        // Cell Garbage Clean
        removeAll();

        // ScrollView 위치 변경
        if (isUseScrollBar)
        {
            GetComponent<ScrollRect>().onValueChanged.AddListener(MoveScrollBar);
        }

        // Applies a pending restore position, or else returns the content to the start of each
        // scroll axis before any cell is made; InitScrollBar repeats this after creation.
        if (_moreScrollBeforeValue != -1)
        {
            if (ThisScrollRect.horizontal)
            {
                contentsRectTransform.anchoredPosition = new Vector2(-_moreScrollBeforeValue, contentsRectTransform.anchoredPosition.y);
            }
            if (ThisScrollRect.vertical)
            {
                contentsRectTransform.anchoredPosition = new Vector2(contentsRectTransform.anchoredPosition.x, _moreScrollBeforeValue);
            }
            _moreScrollBeforeValue = -1;
        }
        else
        {
            if (ThisScrollRect.horizontal)
            {
                if (contentsRectTransform.anchoredPosition.x != 0f)
                {
                    contentsRectTransform.anchoredPosition = new Vector2(0f, contentsRectTransform.anchoredPosition.y);
                }
            }
            if (ThisScrollRect.vertical)
            {
                if (contentsRectTransform.anchoredPosition.y != 0f)
                {
                    contentsRectTransform.anchoredPosition = new Vector2(contentsRectTransform.anchoredPosition.x, 0);
                }
            }
        }

        // Sizes the content from countOfCellDelegate rather than from the existing cells, so in
        // grid mode the full scroll range is in place before the first cell appears.
        SetContentsSizeDelta();

        // The counter is reset after each yield, so one frame is skipped per batch of cellCount
        // cells.
        _currentCellCount = 0;

        // Cell Async Create
        if (countOfCellDelegate != null)
        {
            // The count delegate is re-read on each pass, so a count that changes during the async
            // build changes how many cells are made. With cellCount 20 and 45 cells, the routine
            // yields after cells 20 and 40 and finishes on a third frame; a cellCount of 0 or less
            // yields after every cell.
            for (var i = 0; i < countOfCellDelegate(); i++)
            {
                insertAt(i, false);
                _currentCellCount++;
                if (_currentCellCount >= cellCount)
                {
                    _currentCellCount = 0;
                    yield return null; // 1 Frame 끊어..
                }
            }
        }

        // Runs after the last cell is made, so bar visibility and size use the final content size.
        InitScrollBar();

        if (endCB != null)
        {
            // The end callback waits a further 0.01 s through WaitReload before it runs.
            StartCoroutine(WaitReload(() =>
            {
                endCB();
            }));
        }
    }

    /// <summary>
    /// Delays the action by 0.01 s of scaled time, as WaitForSeconds does. Because it runs as a
    /// coroutine on this component, StopAllCoroutines in a later reload cancels it.
    /// </summary>
    IEnumerator WaitReload(Action action)
    {
        yield return new WaitForSeconds(0.01f);

        if (action != null)
        {
            action();
        }
    }

    /// <summary>
    /// Reload에 Delgate Method 설정
    /// </summary>
    /// <param name="_makeDel">Cell 생성 delegate</param>
    /// <param name="_countDel">Cell 갯수 delegate</param>
    /// <param name="cellSource">Cell로 쓰일 Gameobject</param>
    /// <param name="_ItemDestroyDelegate">Item 제거시 실행 delegate</param>
    public void Init(MakeCellDelegateMethod _makeDel, CountOfCellDelegateMethord _countDel, GameObject cellSource, Action<UnityEngine.Object, Int32> _ItemDestroyDelegate)
    {
        // Replaces every delegate and the cell prefab in one call; passing null for the destroy
        // delegate makes removal fall back to DestroyImmediate.
        makeCellDelegate = _makeDel;
        countOfCellDelegate = _countDel;
        cellPreb = cellSource;
        m_DestoryDelegate = _ItemDestroyDelegate;
    }

    /// <summary>
    /// Destory delegate 등록
    /// </summary>
    /// <param name="_ItemDestoryDelgate">Item 제거시 실행 delegate</param>
    public void SetDestroyDelegate(Action<UnityEngine.Object, Int32> _ItemDestoryDelgate)
    {
        m_DestoryDelegate = _ItemDestoryDelgate;
    }

    /// <summary>
    /// Cell 생성
    /// </summary>
    /// <param name="endCB">완료 이후 실행할 Callback <see cref="Action"/></param>
    /// <see cref="AsyncReload"/>
    public void reload(Action endCB = null, bool isInitWait = false)
    {
        StopAllCoroutines();

        // The old cells are taken out of cellObjList and handed to the destroy delegate, or
        // destroyed, before the new set is made.
        removeAll();

        if (countOfCellDelegate != null)
        {
            // Cells are created in index order with isUseInsert false, so content sizing happens
            // once after the loop instead of once per cell.
            for (var i = 0; i < countOfCellDelegate(); i++)
            {
                insertAt(i, false);
            }
        }

        SetContentsSizeDelta();

        InitScrollBar();

        if (endCB != null)
        {
            // With isInitWait the end callback runs about 0.01 s later through WaitReload;
            // otherwise it runs as soon as the reload is done.
            if (isInitWait)
            {
                StartCoroutine(WaitReload(() =>
                {
                    endCB();
                }));
            }
            else
            {
                endCB();
            }
        }
    }


    /// <summary>
    /// 인덱스 위치의 Cell GameObject를 넘겨줌
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public GameObject GetCellGameObject(Int32 index)
    {
        // Returns null for an index at or past the current cell count, which includes cells that
        // an async reload has not made yet.
        if (cellObjList == null || cellObjList.Count <= index) return null;
        return cellObjList[index];
    }


    //-----------------------------------------------------------------
    // Insert - 어쩌면 필요할지도?

    // 지정 인덱스 위치에 cell 삽입
    public GameObject insertAt(Int32 index, Boolean isUseInsert)
    {
        // With no make delegate, nothing is created, null is returned and cellObjList is left
        // unchanged.
        if (makeCellDelegate != null)
        {
            // 원하는 위치에 cell 생성
            GameObject cell = makeCellDelegate(contentsRectTransform, cellPreb, index);
            // The index must lie between 0 and Count, because List.Insert throws otherwise; later
            // cells shift up by one.
            cellObjList.Insert(index, cell);
            // External inserts pass true so the content resizes at once; reloads pass false and
            // size the content once at the end.
            if (isUseInsert) SetContentsSizeDelta();

            return cell;
        }
        return null;
    }

    //-----------------------------------------------------------------
    // Remove - 어쩌면 필요할지도?

    /// <summary>
    /// 지정 Index 위치의 cell 삭제
    /// </summary>
    /// <param name="index"></param>
    public void removeAt(Int32 index)
    {
        // Item에 대한 remove delegate를 설정 하지 않았을때
        if (m_DestoryDelegate != null)
            m_DestoryDelegate(cellObjList[index], index);
        else
            DestroyImmediate(cellObjList[index]);

        // The list entry is removed after the destroy call, so the delegate still receives the
        // object at its original index; later cells shift down by one.
        cellObjList.RemoveAt(index);
        SetContentsSizeDelta();
    }


    /// <summary>
    /// cell 전부 제거
    /// </summary>
    public void removeAll()
    {
        // cell reset
        for (int i = 0; i < cellObjList.Count; i++)
        {
            // Item에 대한 remove delegate를 설정 하지 않았을때
            if (m_DestoryDelegate != null)
                m_DestoryDelegate(cellObjList[i], i);
            else
                DestroyImmediate(cellObjList[i]);
        }
        // Each cell's original index reaches the destroy delegate, because the list is cleared
        // only after the loop.
        cellObjList.Clear();
        // In grid mode this sizes the content from countOfCellDelegate, not from the now-empty
        // list, so that delegate must be assigned before removeAll is called.
        SetContentsSizeDelta();
    }

    /// <summary>
    /// index 이후의 cell들을 한 줄 위로 이동
    /// </summary>
    /// <param name="index"></param>
    public void RollUpScrollView(Int32 index)
    {
        for (int i = 0; i < cellObjList.Count; i++)
        {
            if (i >= index)
            {
                // Moves each cell from index onward up by one row pitch, which is cellSize.y plus
                // spacing.y; with 100 and 10, each affected cell moves up 110 units and earlier
                // cells stay in place.
                Vector2 pos = cellObjList[i].GetComponent<RectTransform>().anchoredPosition;
                cellObjList[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(pos.x, pos.y + gridLayoutGroup.cellSize.y + gridLayoutGroup.spacing.y);
            }
        }
    }

    /// <summary>
    /// Content View Width Setting
    /// </summary>
    /// <param name="width"></param>
    public void SetContentViewWidth(float width)
    {
        // These extension helpers change a single component of the vector; the next
        // SetContentsSizeDelta may replace a size set here.
        contentsRectTransform.SetSizeDeltaX(width);
    }

    /// <summary>
    /// Content View Height Setting
    /// </summary>
    /// <param name="height"></param>
    public void SetContentViewHeight(float height)
    {
        contentsRectTransform.SetSizeDeltaY(height);
    }

    /// <summary>
    /// Set content X position
    /// </summary>
    /// <param name="x">Set Value</param>
    public void SetContentLocalPositionX(float x)
    {
        contentsRectTransform.SetLocalPosX(x);
    }

    // -----------------------------------------------------------------
    // Scroll Snap 사용 방식

    float originalX = 0f;
    /// <summary>
    /// Page width for snap paging, taken from the cell width of the content's GridLayoutGroup in
    /// InitSnapDrag.
    /// </summary>
    Single cellWidth;
    Int32 cellIndex = 0;
    bool _isSnapDrag = false;
    /// <summary>
    /// Snap targets, one per cell, spaced cellWidth apart going left from originalX.
    /// </summary>
    List<Vector3> positionList = new List<Vector3>();
    /// <summary>
    /// Scroll Snap Init Method
    /// </summary>
    /// <param name="positionX">originalX</param>
    /// <param name="cb">cell index 변경시 실행할 callback</param>
    public void InitSnapDrag(float positionX, Action<Int32> cb)
    {
        cellIndexChangeCB = cb;

        originalX = positionX;
        cellWidth = contentsRectTransform.GetComponent<GridLayoutGroup>().cellSize.x;

        cellIndex = 0;
        positionList.Clear();
        // Built from the cells that exist now, so InitSnapDrag must follow the reload that creates
        // them.
        for (var i = 0; i < cellObjList.Count; i++)
        {
            // With originalX 0, a cell width of 300 and four cells, the targets are 0, -300, -600
            // and -900.
            positionList.Add(new Vector3(originalX - (i * cellWidth), 0));
        }

        _isSnapDrag = true;
        // Unrestricted movement lets the content move past the ends freely; MoveCenter, registered
        // next, clamps it back into the snap range instead.
        GetComponent<ScrollRect>().movementType = ScrollRect.MovementType.Unrestricted;
        GetComponent<ScrollRect>().onValueChanged.AddListener(MoveCenter);

        contentsRectTransform.transform.SetLocalPosXY(positionX, contentsRectTransform.transform.localPosition.y);
    }

    /// <summary>
    /// Counts the cells made since the last yield in AsyncReloadRoutine.
    /// </summary>
    Int32 _currentCellCount = 0;

    /// <summary>
    /// ScrollBar를 움직여보자..
    /// </summary>
    /// <param name="position"></param>
    void MoveScrollBar(Vector2 position)
    {
        // barx holds the overscroll fraction, meaning how far the normalized position is below 0
        // or above 1 during elastic overscroll; the bar shrinks by that fraction.
        Single barx = 0;

        if (ThisScrollRect.horizontal)
        {
            if (horizontalBarImage != null)
            {
                Single rate = position.x;
                Single barmove = 0f;

                // Past the start, the bar is also pushed left by its width times the overshoot;
                // past the end, it only shrinks.
                if (position.x < 0f)
                {
                    rate = 0f;
                    barx = position.x;
                    barmove = _scrollBarWidth * barx;
                }
                else if (position.x > 1f)
                {
                    rate = 1f;
                    barx = position.x - 1f;
                }
                horizontalBarImage.rectTransform.SetSizeDeltaY(_scrollBarWidth * (1f - Mathf.Abs(barx)));
                // The placement is offset by one bar width, so the bar's anchored x is
                // _scrollBarWidth at rate 0 and the viewport width at rate 1.
                horizontalBarImage.rectTransform.SetAnchoredPosX(((thisRectTransform.sizeDelta.x - _scrollBarWidth) * (rate)) + _scrollBarWidth + barmove);
            }
        }

        else if (ThisScrollRect.vertical)
        {
            if (verticalBarImage != null)
            {
                // The rate is clamped to 0..1 for placement. With a 500 unit viewport, a 200 unit
                // bar and position.y 0.25, the anchored y is -(300 × 0.75) = -225; at position.y 1
                // it is 0.
                Single rate = position.y;
                Single barmove = 0f;

                if (position.y < 0f)
                {
                    rate = 0f;
                    barx = position.y;
                    barmove = _scrollBarHeight * barx;
                }
                else if (position.y > 1f)
                {
                    rate = 1f;
                    barx = position.y - 1f;
                }
                // Pulling 0.1 beyond either end leaves the bar at 90% of its computed height.
                verticalBarImage.rectTransform.SetSizeDeltaY(_scrollBarHeight * (1f - Mathf.Abs(barx)));
                verticalBarImage.rectTransform.SetAnchoredPosY(-((thisRectTransform.sizeDelta.y - _scrollBarHeight) * (1f - rate)) + barmove);
            }
        }
    }


    /// <summary>
    /// 스크롤뷰의 끝 위치로 변경
    /// </summary>
    public void MoveScrollEnd()
    {
        // Lines the far end of the content up with the viewport's far end; content 1000 tall in a
        // viewport 400 tall gets a vertical anchored y of 600, and a horizontal view uses the
        // negated difference.
        if (ThisScrollRect.horizontal)
        {
            contentsRectTransform.anchoredPosition = new Vector2(-contentsRectTransform.sizeDelta.x + thisRectTransform.sizeDelta.x, contentsRectTransform.anchoredPosition.y);
        }
        if (ThisScrollRect.vertical)
        {
            contentsRectTransform.anchoredPosition = new Vector2(contentsRectTransform.anchoredPosition.x, contentsRectTransform.sizeDelta.y - thisRectTransform.sizeDelta.y);
        }

    }

    /// <summary>
    /// ScrollView를 움직여보자
    /// </summary>
    /// <param name="position"></param>
    public void MoveCenter(Vector2 position)
    {
        // Works from the content's local x rather than the normalized position argument; with
        // originalX 0, a width of 300 and four cells, x is held between -900 and 0.
        Vector3 scrollViewPosition = contentsRectTransform.localPosition;
        // Keeps the content between originalX and the last snap point, one cellWidth per cell.
        if (scrollViewPosition.x > originalX)
        {
            contentsRectTransform.SetLocalPosX(originalX);
        }

        else if (contentsRectTransform.localPosition.x < originalX - (cellObjList.Count - 1) * cellWidth)
        {
            contentsRectTransform.SetLocalPosX(originalX - (cellObjList.Count - 1) * cellWidth);
        }
    }

    public void OnDrag(PointerEventData data)
    {
        if (_isSnapDrag)
        {
            // Reports the nearest snap page while dragging; the callback fires only when that page
            // changes, not on every drag event.
            Int32 index = FindCellIndex(contentsRectTransform.localPosition, positionList);
            if (cellIndex != index)
            {
                cellIndex = index;
                if (cellIndexChangeCB != null)
                {
                    cellIndexChangeCB(cellIndex);
                }
            }
        }
    }

    public void OnEndDrag(PointerEventData data)
    {
        if (_isSnapDrag)
        {
            // On release, the content tweens over 0.1 s to the x of the nearest snap point; with
            // targets at 0 and -300 and the content at -170, it settles at -300.
            LeanTween.moveLocalX(contentsRectTransform.gameObject, FindClosestFrom(contentsRectTransform.localPosition, positionList).x, 0.1f);
        }
    }

    /// <summary>
    /// Pull-to-load callbacks fire here, on release, rather than while dragging; each armed flag is
    /// cleared after its callback so that one pull triggers one call.
    /// </summary>
    public override void OnPointerUp(PointerEventData eventData)
    {
        base.OnPointerUp(eventData);
        if (_isCheckBottomMoreScroll)
        {
            if (_moreBottomScrollCB != null)
            {
                _moreBottomScrollCB();
            }

            _isCheckBottomMoreScroll = false;
        }
        if (_isCheckTopMoreScroll)
        {
            if (_moreTopScrollCB != null)
            {
                _moreTopScrollCB();
            }

            _isCheckTopMoreScroll = false;
        }
    }

    void CheckMoreScrollCB(Vector2 position)
    {
        // Overscroll in pixels is estimated as the normalized excess times the content size;
        // horizontally, pulling past the right end arms the bottom callback and pulling past the
        // left end arms the top one.
        if (_thisScrollRect.horizontal)
        {
            //right
            if (thisRectTransform.rect.width * moreScrollingTargetRate < (position.x - 1) * contentsRectTransform.rect.width)
            {
                _isCheckBottomMoreScroll = true;
            }
            //left
            else if (-thisRectTransform.rect.width * moreScrollingTargetRate > position.x * contentsRectTransform.rect.width)
            {
                _isCheckTopMoreScroll = true;
            }
            else
            {
                _isCheckTopMoreScroll = false;
                _isCheckBottomMoreScroll = false;
            }
        }
        else if (_thisScrollRect.vertical)
        {
            //bottom
            if (-thisRectTransform.rect.height * moreScrollingTargetRate > position.y * contentsRectTransform.rect.height)
            {
                // Example: a viewport 600 tall and a rate of 0.2 give a 120 px threshold; with
                // content 1000 tall, position.y -0.15 estimates 150 px past the bottom, so the
                // bottom callback is armed.
                _isCheckBottomMoreScroll = true;
            }
            //top
            else if (thisRectTransform.rect.height * moreScrollingTargetRate < (position.y - 1) * contentsRectTransform.rect.height)
            {
                _isCheckTopMoreScroll = true;
            }
            else if (thisRectTransform.rect.height > contentsRectTransform.rect.height)
            {
                // When the content is shorter than the viewport, resting at exactly 1 or 0 arms
                // the top or bottom callback; other positions in this branch leave the flags as
                // they are.
                if (position.y == 1)
                {
                    _isCheckTopMoreScroll = true;
                }
                else if (position.y == 0)
                {
                    _isCheckBottomMoreScroll = true;
                }
            }
            else
            {
                // Any position inside the threshold disarms both flags, so letting the content
                // spring back before release cancels the load.
                _isCheckTopMoreScroll = false;
                _isCheckBottomMoreScroll = false;
            }
        }
    }

    public void SetVariableCellSize(Boolean isVariable)
    {
        isVariableCellSize = isVariable;
    }

    int FindCellIndex(Vector3 start, List<Vector3> positions)
    {
        // Returns the index of the nearest snap point, the first one on ties, or 0 for an empty
        // list.
        int closest = 0;
        int index = 0;
        float distance = Mathf.Infinity;

        foreach (var current in positions)
        {
            if (Vector3.Distance(start, current) < distance)
            {
                distance = Vector3.Distance(start, current);
                closest = index;
            }
            index++;
        }
        return closest;
    }

    Vector3 FindClosestFrom(Vector3 start, List<Vector3> positions)
    {
        // Returns the nearest point itself; an empty list yields Vector3.zero, which OnEndDrag
        // would then tween to.
        Vector3 closest = Vector3.zero;
        float distance = Mathf.Infinity;

        foreach (var current in positions)
        {
            if (Vector3.Distance(start, current) < distance)
            {
                distance = Vector3.Distance(start, current);
                closest = current;
            }
        }
        return closest;
    }

    public void MoveCellAtIndexDorm(Int32 index)
    {
        // Jumps snap paging to a page without firing cellIndexChangeCB; the tween takes 0.1 s per
        // page crossed, so moving from page 1 to page 4 takes 0.3 s.
        int backIndex = cellIndex;
        cellIndex = index;

        LeanTween.moveLocalX(contentsRectTransform.gameObject, originalX - (cellIndex * cellWidth), Mathf.Abs(backIndex - cellIndex) * 0.1f);
    }

    /// <summary>
    /// 지정 인덱스 위치로 스크롤 뷰를 이동시킴
    /// </summary>
    /// <param name="index"></param>
    public void MoveCellAtIndex(Int32 index)
    {
        if (ThisScrollRect.horizontal)
        {
            // Column of the index; the content moves left by the computed x.
            Int32 cellX = (index / gridLayoutGroup.constraintCount);
            Single posX = gridLayoutGroup.padding.left;
            posX += (gridLayoutGroup.cellSize.x * cellX);
            posX += (gridLayoutGroup.spacing.x * (cellX - 1));

            contentsRectTransform.anchoredPosition = new Vector2(-posX, contentsRectTransform.anchoredPosition.y);
        }
        else if (ThisScrollRect.vertical)
        {
            // Row of the index in a vertical grid: with constraintCount 2, index 5 is row 2;
            // padding.top 10, cell height 100 and spacing 20 give 10 + 200 + 20 = 230 as the
            // content's anchored y.
            Int32 cellY = (index / gridLayoutGroup.constraintCount);

            Single posY = gridLayoutGroup.padding.top;
            posY += (gridLayoutGroup.cellSize.y * cellY);
            posY += (gridLayoutGroup.spacing.y * (cellY - 1));

            contentsRectTransform.anchoredPosition = new Vector2(contentsRectTransform.anchoredPosition.x, posY);
        }
    }

    /// <summary>
    /// Scroll View Setting
    /// </summary>
    /// <param name="cellWidht"></param>
    /// <param name="cellHeight"></param>
    /// <param name="spacingX"></param>
    /// <param name="spacingY"></param>
    /// <param name="cellCount"></param>
    public void SetScrollViewValue(Single cellWidht, Single cellHeight, Single spacingX, Single spacingY, Int32 cellCount)
    {
        // constraintCount is the number of cells per row or column that grid sizing divides the
        // count by; the content size follows only on the next reload, insert or remove.
        _gridLayoutGroup.cellSize = new Vector2(cellWidht, cellHeight);
        _gridLayoutGroup.spacing = new Vector2(spacingX, spacingY);
        _gridLayoutGroup.constraintCount = cellCount;
    }

    /// <summary>
    /// Contents Size 설정
    /// </summary>
    void SetContentsSizeDelta()
    {
        // Variable mode needs a LayoutElement on every cell and a HorizontalLayoutGroup or
        // VerticalLayoutGroup on the content; spacing is counted once per cell, and only the
        // vertical axis adds the bottom padding.
        if (isVariableCellSize)
        {
            if (ThisScrollRect.horizontal)
            {
                Single sizeX = 0;
                for (var i = 0; i < cellObjList.Count; i++)
                {
                    sizeX += cellObjList[i].GetComponent<LayoutElement>().minWidth;
                }
                sizeX += contentsRectTransform.GetComponent<HorizontalLayoutGroup>().spacing * cellObjList.Count;
                contentsRectTransform.sizeDelta = new Vector2((Single)(sizeX), contentsRectTransform.sizeDelta.y);
            }
            if (ThisScrollRect.vertical)
            {
                Single sizeY = 0;
                for (var i = 0; i < cellObjList.Count; i++)
                {
                    sizeY += cellObjList[i].GetComponent<LayoutElement>().minHeight;
                }
                sizeY += contentsRectTransform.GetComponent<VerticalLayoutGroup>().spacing * cellObjList.Count;
                sizeY += _scrollViewBottomPadding; //스크롤 맨 하단에 cell이 찌그러져보이는것 수정

                contentsRectTransform.sizeDelta = new Vector2(contentsRectTransform.sizeDelta.x, (Single)(sizeY));
            }
        }
        else
        {
            // In grid mode, the line count is the cell count divided by constraintCount and
            // rounded up, or the cell count itself when the constraint is 1.
            _constraintCount = contentsRectTransform.GetComponent<GridLayoutGroup>().constraintCount;

            if (ThisScrollRect.horizontal)
            {
                // Example: 7 cells with constraintCount 3 give 7 % 3 = 1, so 2 + 1 = 3 lines;
                // vertically, that is (cell height + spacing) × 3 plus the 10 unit bottom padding.
                Int32 a = (countOfCellDelegate() % _constraintCount) == 0 ? 0 : 1;
                _lineCount = _constraintCount != 1 ? (countOfCellDelegate() / _constraintCount) + a : countOfCellDelegate();

                Single moveSpace = (contentsRectTransform.GetComponent<GridLayoutGroup>().cellSize.x + contentsRectTransform.GetComponent<GridLayoutGroup>().spacing.x) * (_lineCount);

                // If the content is already larger than the computed size, it keeps its size.
                if (isInitOriginalContentWith)
                {
                    if (contentsRectTransform.sizeDelta.x < moveSpace)
                    {
                        contentsRectTransform.sizeDelta = new Vector2(moveSpace, contentsRectTransform.sizeDelta.y);
                    }
                }
                else
                {
                    contentsRectTransform.sizeDelta = new Vector2(moveSpace, contentsRectTransform.sizeDelta.y);
                }
            }
            if (ThisScrollRect.vertical)
            {
                Int32 a = (countOfCellDelegate() % _constraintCount) == 0 ? 0 : 1;
                _lineCount = _constraintCount != 1 ? (countOfCellDelegate() / _constraintCount) + a : countOfCellDelegate();

                Single moveSpace = (contentsRectTransform.GetComponent<GridLayoutGroup>().cellSize.y + contentsRectTransform.GetComponent<GridLayoutGroup>().spacing.y) * (_lineCount);

                moveSpace += _scrollViewBottomPadding; //스크롤 맨 하단에 cell이 찌그러져보이지 않도록 조절

                if (isInitOriginalContentWith)
                {
                    if (contentsRectTransform.sizeDelta.y < moveSpace)
                    {
                        contentsRectTransform.sizeDelta = new Vector2(contentsRectTransform.sizeDelta.x, moveSpace);
                    }
                }
                else
                {
                    contentsRectTransform.sizeDelta = new Vector2(contentsRectTransform.sizeDelta.x, moveSpace);
                }
            }
        }
    }

    /// <summary>
    /// Scroll horizontal Setting
    /// </summary>
    /// <param name="isUse"></param>
    public void SetHorizontalScroll(Boolean isUse)
    {
        ThisScrollRect.horizontal = isUse;
    }

    /// <summary>
    /// Scroll vertical Setting
    /// </summary>
    /// <param name="isUse"></param>
    public void SetVerticalScroll(Boolean isUse)
    {
        ThisScrollRect.vertical = isUse;
    }

    /// <summary>
    /// Scroll thisScrollRect.rect.height Get
    /// </summary>
    public Single GetScrollRectHeight()
    {
        return thisRectTransform.rect.height;
    }

    /// <summary>
    /// Scroll thisScrollRect.rect.width Get
    /// </summary>
    public Single GetScrollRectWidth()
    {
        return thisRectTransform.rect.width;
    }

    /// <summary>
    /// ScrollBar 초기 셋팅
    /// </summary>
    public void InitScrollBar()
    {
        // Removing the listener before adding it keeps repeated reloads from stacking
        // MoveScrollBar listeners.
        if (isUseScrollBar)
        {
            GetComponent<ScrollRect>().onValueChanged.RemoveListener(MoveScrollBar);
            GetComponent<ScrollRect>().onValueChanged.AddListener(MoveScrollBar);
        }

        // After a synchronous reload, the content starts at the origin of each scroll axis unless
        // a restore position is pending.
        if (_moreScrollBeforeValue != -1)
        {
            if (ThisScrollRect.horizontal)
            {
                contentsRectTransform.anchoredPosition = new Vector2(-_moreScrollBeforeValue, contentsRectTransform.anchoredPosition.y);
            }
            if (ThisScrollRect.vertical)
            {
                contentsRectTransform.anchoredPosition = new Vector2(contentsRectTransform.anchoredPosition.x, _moreScrollBeforeValue);
            }
            _moreScrollBeforeValue = -1;
        }
        else
        {
            if (ThisScrollRect.horizontal)
            {
                if (contentsRectTransform.anchoredPosition.x != 0f)
                {
                    contentsRectTransform.anchoredPosition = new Vector2(0f, contentsRectTransform.anchoredPosition.y);
                }
            }
            if (ThisScrollRect.vertical)
            {
                if (contentsRectTransform.anchoredPosition.y != 0f)
                {
                    contentsRectTransform.anchoredPosition = new Vector2(contentsRectTransform.anchoredPosition.x, 0);
                }
            }
        }

        // Only one axis is handled, with horizontal taking precedence; the bar image of the other
        // axis is hidden.
        bool isUseScrollbar = false;

        if (ThisScrollRect.horizontal)
        {
            //Horizontal-------------------------
            Single wrapperWidth = thisRectTransform.sizeDelta.x;
            Single contentWidth = contentsRectTransform.sizeDelta.x;

            // A bar shows only when it is enabled and the content is wider than the viewport.
            isUseScrollbar = isUseScrollBar && (wrapperWidth < contentWidth);

            if (horizontalBarImage != null)
            {
                horizontalBarImage.gameObject.SetActive(isUseScrollbar);
            }
            if (verticalBarImage != null)
            {
                verticalBarImage.gameObject.SetActive(false);
            }

            // Bar length is the viewport size minus the scrollable range, with a floor of 54: a
            // 500 viewport over 800 content gives 500 - 300 = 200, while 1200 content would give
            // -200 and is raised to 54.
            if (isUseScrollbar)
            {
                // 스크롤 바의 크기를 스크롤 할 수 있는 총 범위에 따라 조정한다.
                _scrollBarWidth = wrapperWidth - (contentWidth - wrapperWidth) < _scrollBarMiniumSize ? _scrollBarMiniumSize : wrapperWidth - (contentWidth - wrapperWidth);
                if (horizontalBarImage != null)
                {
                    horizontalBarImage.rectTransform.SetAnchoredPosX(0);
                    horizontalBarImage.rectTransform.SetSizeDeltaY(_scrollBarWidth);
                    horizontalBarImage.type = Image.Type.Sliced;
                }
            }
        }
        else if (ThisScrollRect.vertical)
        {
            //Vertical-------------------------
            Single wrapperHeight = thisRectTransform.sizeDelta.y;
            Single contentHeight = contentsRectTransform.sizeDelta.y;

            isUseScrollbar = isUseScrollBar && (wrapperHeight < contentHeight);

            if (horizontalBarImage != null)
            {
                horizontalBarImage.gameObject.SetActive(false);
            }
            if (verticalBarImage != null)
            {
                verticalBarImage.gameObject.SetActive(isUseScrollbar);
            }

            // Same rule as the horizontal case, with the terms rearranged.
            if (isUseScrollbar)
            {
                // 스크롤 바의 크기를 스크롤 할 수 있는 총 범위에 따라 조정한다.
                _scrollBarHeight = wrapperHeight - (contentHeight - wrapperHeight) < _scrollBarMiniumSize ? _scrollBarMiniumSize : wrapperHeight - contentHeight + wrapperHeight;
                if (verticalBarImage != null)
                {
                    // An anchored y of 0 matches where MoveScrollBar places the bar at position.y
                    // 1, the top.
                    verticalBarImage.rectTransform.SetAnchoredPosY(0);
                    verticalBarImage.rectTransform.SetSizeDeltaY(_scrollBarHeight);
                    verticalBarImage.type = Image.Type.Sliced;
                }
            }
        }
    }

    /// <summary>
    /// Cell Disable 사용 여부 설정
    /// </summary>
    /// <param name="isEnable"></param>
    public void SetCellDisableScroll(Boolean isEnable, System.Action<Vector2, List<GameObject>, Int32> cb = null)
    {
        // The callback is stored even when disabling, but it is invoked only while
        // SetCellDisableAtScrollCB is registered.
        _disableScrollCB = cb;
        if (isEnable)
        {
            ThisScrollRect.onValueChanged.RemoveListener(SetCellDisableAtScrollCB);
            ThisScrollRect.onValueChanged.AddListener(SetCellDisableAtScrollCB);
        }
        else
        {
            ThisScrollRect.onValueChanged.RemoveListener(SetCellDisableAtScrollCB);
        }
    }

    /// <summary>
    /// Cell을 gameobject enable, disable하는 collback 호출 함수
    /// </summary>
    /// <param name="position">current scrollValue</param>
    private void SetCellDisableAtScrollCB(Vector2 position)
    {
        if (_disableScrollCB != null)
        {
            // Hands over the live cell list and the last grid line count, and the receiver decides
            // which cells to activate; _lineCount is not updated in variable-size mode.
            _disableScrollCB(position, cellObjList, _lineCount);
        }
    }

    private System.Action<Vector2, List<GameObject>, Int32> _disableScrollCB;
}
