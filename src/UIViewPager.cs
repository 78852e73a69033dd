/*
 * Pages a ScrollRect by snapping it to fixed normalized scroll positions kept in points, ascending
 * from 0 to 1. When a drag ends, the release position is adjusted by damping and the nearest point
 * becomes the target, which a coroutine eases toward frame by frame. Moves report the nearest page
 * through onPageMove, and arrival reports through OnPageMoveEnd, which stores currentIndex and
 * mirrors the page onto a linked UIToggleRoot. Selecting a toggle on that root calls Move.
 * Vertical normalized position 1 is the top, so vertical page numbers count from the end of
 * points.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.EventSystems;


/// <summary>
/// UI Item View
/// 主界面滑动
/// </summary>
public class UIViewPager : MonoBehaviour, IEndDragHandler, IDragHandler
{


    /// <summary>
    /// FullPage gives one point per child, Grid gives two fewer points than children, and Switch
    /// uses only the two ends 0 and 1.
    /// </summary>
    public enum LayoutMode
    {
        FullPage,
        Grid,
        Switch
    }

    /// <summary>
    /// 滑动方向
    /// </summary>
    public enum MoveDirection
    {
        Horizontal,
        Vertical
    }

    public MoveDirection direction = MoveDirection.Horizontal;//滚动方向
    public LayoutMode layoutMode = LayoutMode.FullPage;
    public float moveSpeed = 0.8f;//滑动速度
    /// <summary>
    /// Content is sized so each child takes viewport size / singlePageCount along the scroll
    /// direction.
    /// </summary>
    public int singlePageCount = 1;//单页子对象数量
    public bool autoSplit = true;//自动分页
    public ScrollRect scrollView;
    public RectTransform contentRect;

    /// <summary>
    /// On release the position is multiplied by 1-damping when at or past the current page's point,
    /// otherwise by 1+damping, before snapping.
    /// </summary>
    [Range(-1f, 1f)]
    public float damping;
    public List<float> points;//分界线
    /// <summary>
    /// 是否滑动结束
    /// </summary>
    private bool isScrollEnd = true;
    /// <summary>
    /// Set only when a move ends; OnEndDrag uses it to pick the reference point.
    /// </summary>
    private int currentIndex;
    public Action<int> onPageMoveEnd;
    public Action<int, Position> onPageMove;
    public UIToggleRoot uiToggleRoot;//关联导航按键

    void Start()
    {
        if (layoutMode == LayoutMode.Switch)
        {
            // Switch ignores autoSplit and leaves the content size as it is.
            points = new float[] { 0, 1 }.ToList();
        }
        else
        {
            if (autoSplit)
            {
                InitViews();
            }
        }
        if (uiToggleRoot != null)
        {
            uiToggleRoot.SetToggleSelect(
                  (int page) =>
                  {
                      // OnPageMoveEnd answers with SetToggleIndex, which fires no callback, so
                      // this does not loop.
                      Move(page);
                  }
            );
        }

    }

    void Update()
    {
    }

    /// <summary>
    /// 初始化分页节点
    /// </summary>
    public void InitViews()
    {
        if (layoutMode == LayoutMode.FullPage)
        {
            points = HUIUtils.SplitNumToRange(contentRect.childCount).ToList();
        }
        else
        {
            // With n children this yields n-2 evenly spaced points, e.g. 5 children give 0, 0.5,
            // 1.
            points = HUIUtils.SplitNumToRange(contentRect.childCount - 2).ToList();
        }
        //初始化滚动偏移量
        Vector2 size = scrollView.GetComponent<RectTransform>().sizeDelta;
        if (direction == MoveDirection.Horizontal)
        {
            // E.g. viewport 600 wide, singlePageCount 2, 6 children: content becomes 1800 wide.
            contentRect.sizeDelta = new Vector2(size.x / singlePageCount * contentRect.childCount, size.y);
            scrollView.horizontalNormalizedPosition = 0;
        }
        else
        {
            contentRect.sizeDelta = new Vector2(size.x, size.y / singlePageCount * contentRect.childCount);
            // Starts at the first page: 0 is the left end horizontally, 1 is the top vertically.
            scrollView.verticalNormalizedPosition = 1;
        }
    }

    public void SetOnPageChangeListener(OnPageChangeListener listener)
    {
        SetViewPagerEvent(listener.OnPageMove, listener.OnPageMoveEnd);
    }

    public void OnEndDrag(PointerEventData eventData)
    {

        // Ignored while a move coroutine runs, which clears this flag until it finishes.
        if (isScrollEnd)
        {
            if (direction == MoveDirection.Horizontal)
            {
                float value = points[currentIndex];
                float move_distance = scrollView.horizontalNormalizedPosition >= value ? scrollView.horizontalNormalizedPosition * (1 - damping) : scrollView.horizontalNormalizedPosition * (1 + damping);
                // E.g. points 0, 0.5, 1, current page 1, release at 0.6, damping 0.2: 0.6 ≥ 0.5
                // gives 0.48, which snaps to 0.5.
                float target = HUIUtils.LimitDistance(move_distance, points.ToArray());
                StartCoroutine(MoveScrollHorizontal(target));
            }
            else
            {
                float value = points[points.Count - currentIndex - 1];
                float move_distance = scrollView.verticalNormalizedPosition > value ? scrollView.verticalNormalizedPosition * (1 - damping) : scrollView.verticalNormalizedPosition * (1 + damping);
                float target = HUIUtils.LimitDistance(move_distance, points.ToArray());
                StartCoroutine(MoveScrollVertical(target));
            }

        }
    }
    public void MoveTop()
    {
        scrollView.horizontalNormalizedPosition = 1;
        scrollView.verticalNormalizedPosition = 1;
    }

    /// <summary>
    /// 滚动到某个节点
    /// </summary>
    /// <param name="index"></param>
    public void Move(int index)
    {
        if (direction == MoveDirection.Horizontal)
        {
            StartCoroutine(MoveScrollHorizontal(points[index]));
        }
        else
        {
            // Mirrors the page number against points, since vertical page 0 sits at position 1.
            StartCoroutine(MoveScrollVertical(points[points.Count - index - 1]));
        }
    }


    /// <summary>
    /// 横向移动到某个节点
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    private IEnumerator MoveScrollHorizontal(float target)
    {
        isScrollEnd = false;
        float current = scrollView.horizontalNormalizedPosition;
        float currentTime = Time.time;
        // With no motion needed the body never runs, so no end callback is sent.
        while (scrollView.horizontalNormalizedPosition != target)
        {
            int index = 0;
            float value = HUIUtils.LimitDistance(scrollView.horizontalNormalizedPosition, points.ToArray());
            index = points.IndexOf(value);
            // Lerp from the fixed start with t = elapsed × moveSpeed, so a move lasts 1/moveSpeed
            // seconds: 0.8 gives 1.25 s.
            scrollView.horizontalNormalizedPosition = Mathf.Lerp(current, target, (Time.time - currentTime) * moveSpeed);
            if (onPageMove != null)
            {
                onPageMove(index, new Position(scrollView.horizontalNormalizedPosition, scrollView.verticalNormalizedPosition));
            }
            // Within 0.003 the position is set exactly to target and the end is reported; break
            // skips the frame wait.
            if (Math.Abs(scrollView.horizontalNormalizedPosition - target) < 0.003f)
            {
                scrollView.horizontalNormalizedPosition = target;
                isScrollEnd = true;

                OnPageMoveEnd(index);
                break;
            }
            yield return new WaitForSeconds(0);
        }
        isScrollEnd = true;
    }

    /// <summary>
    /// 纵向移动到某个节点
    /// </summary>
    /// <param name="target"></param>
    /// <returns></returns>
    private IEnumerator MoveScrollVertical(float target)
    {
        isScrollEnd = false;
        float current = scrollView.verticalNormalizedPosition;
        float currentTime = Time.time;
        while (scrollView.verticalNormalizedPosition != target)
        {
            scrollView.verticalNormalizedPosition = Mathf.Lerp(current, target, (Time.time - currentTime) * moveSpeed);
            int index = 0;
            // Pages count from the top, as in Move.
            float value = HUIUtils.LimitDistance(scrollView.verticalNormalizedPosition, points.ToArray());
            // Counted from the top: with 3 points, position 1 is page 0.
            index = points.Count - points.IndexOf(value) - 1;
            OnPageMove(index, new Position(scrollView.horizontalNormalizedPosition, scrollView.verticalNormalizedPosition));
            if (Math.Abs(scrollView.verticalNormalizedPosition - target) < 0.003f)
            {
                scrollView.verticalNormalizedPosition = target;
                isScrollEnd = true;
                OnPageMoveEnd(index);
                break;
            }
            yield return new WaitForSeconds(0);
        }
        isScrollEnd = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Reports the nearest page on each drag event without moving anything.
        int index = 0;
        if (direction == MoveDirection.Horizontal)
        {
            float value = HUIUtils.LimitDistance(scrollView.horizontalNormalizedPosition, points.ToArray());
            index = points.IndexOf(value);
        }
        else
        {
            float value = HUIUtils.LimitDistance(scrollView.verticalNormalizedPosition, points.ToArray());
            index = points.Count - points.IndexOf(value) - 1;
        }
        if (onPageMove != null)
        {
            onPageMove(index, new Position(scrollView.horizontalNormalizedPosition, scrollView.verticalNormalizedPosition));
        }

    }
    /// <summary>
    /// 注册监听
    /// </summary>
    /// <param name="onPageMove"></param>
    /// <param name="onPageMoveEnd"></param>
    public void SetViewPagerEvent(Action<int, Position> onPageMove, Action<int> onPageMoveEnd)
    {
        this.onPageMove = onPageMove;
        this.onPageMoveEnd = onPageMoveEnd;
    }

    /// <summary>
    /// 移动回调
    /// </summary>
    /// <param name="page"></param>
    protected virtual void OnPageMove(int page, Position position)
    {
        if (onPageMove != null)
        {
            onPageMove(page, position);
        }
    }

    /// <summary>
    /// 移动结束回调
    /// </summary>
    /// <param name="page"></param>
    protected virtual void OnPageMoveEnd(int page)
    {
        // Stored for the next OnEndDrag to use as its reference point.
        currentIndex = page;
        if (uiToggleRoot != null)
        {
            uiToggleRoot.SetToggleIndex(page);
        }
        if (onPageMoveEnd != null)
        {
            onPageMoveEnd(page);
        }
    }

    /// <summary>
    /// 获取附近页面
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public int[] GetAdjoinPage(float value)
    {
        // Holds the nearest page and its neighbour on the side value lies; e.g. points 0, 0.5, 1
        // and value 0.6 give [1, 2]. A value exactly on a point takes the lower side, so page 0
        // yields -1.
        int[] adjoin = new int[2];
        float v = HUIUtils.LimitDistance(value, points.ToArray());
        int index = points.IndexOf(v);
        adjoin[0] = index;
        //边界
        if (value > v)
        {
            adjoin[1] = index + 1;
        }
        else
        {
            adjoin[1] = index - 1;
        }
        return adjoin;
    }

    public int GetLimitPage(float value)
    {
        float v = HUIUtils.LimitDistance(value, points.ToArray());
        int index = points.IndexOf(v);
        return index;
    }
}
/// <summary>
/// 当前位置数据
/// </summary>
public class Position
{

    /// <summary>
    /// Carry the horizontal and vertical normalized scroll positions, in that order.
    /// </summary>
    public float x;
    public float y;

    public Position(float x, float y)
    {
        this.x = x;
        this.y = y;
    }
}
