/*
 * Drives the UI controls through EngineLoop, the frame stepper that each test resets with Clear
 * before it builds objects. The pager test builds a ScrollRect with three pages and a radio toggle
 * group, then checks that a drag end snaps to the nearest page and that page moves and toggle
 * clicks keep each other in step. The class itself is the pager's page listener and records each
 * finished move. Further tests cover the selection limits of toggle groups, the input character
 * counter, the single callback of an animation group, HUIUtils page splitting and coordinate
 * conversion, and ColliderEvent's trigger relay.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ControlTests : OnPageChangeListener
{
    /// <summary>
    /// Pages reported by OnPageMoveEnd, in order; OnPageMove stays empty because only completed
    /// moves are checked.
    /// </summary>
    private readonly List<int> movedTo = new List<int>();
    public void OnPageMove(int page, Position position) { }
    public void OnPageMoveEnd(int page) { movedTo.Add(page); }

    /// <summary>
    /// SetParent with false keeps the child's local values instead of preserving its world
    /// position.
    /// </summary>
    private static GameObject Ui(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// The HUIToggle children are expected to be gathered into m_Toggles once a frame has run.
    /// </summary>
    private static UIToggleRoot Toggles(ToggleType type, int count, int min, int max, Transform parent = null)
    {
        UIToggleRoot root = Ui("toggles", parent).AddComponent<UIToggleRoot>();
        root.toggleType = type;
        root.minSelect = min;
        root.maxSelect = max;
        for (int i = 0; i < count; i++) Ui("toggle" + i, root.transform).AddComponent<HUIToggle>();
        return root;
    }

    /// <summary>
    /// Clicks go through OnPointerClick, the same entry point that pointer input uses.
    /// </summary>
    private static void Click(UIToggleRoot root, int index) { root.m_Toggles[index].OnPointerClick(new PointerEventData()); }
    private static bool[] States(UIToggleRoot root) { return root.m_Toggles.Select(t => t.isOn).ToArray(); }

    [Fact]
    public void PagesSnapOnDragEndAndTheTogglesFollowBothWays()
    {
        EngineLoop.Clear();
        GameObject pagerObject = Ui("pager");
        UIViewPager pager = pagerObject.AddComponent<UIViewPager>();
        pager.scrollView = Ui("scroll", pagerObject.transform).AddComponent<ScrollRect>();
        ((RectTransform)pager.scrollView.transform).sizeDelta = new Vector2(600, 400);
        pager.contentRect = (RectTransform)Ui("content", pager.scrollView.transform).transform;
        for (int i = 0; i < 3; i++) Ui("page" + i, pager.contentRect);
        pager.uiToggleRoot = Toggles(ToggleType.Radio, 3, 1, 1, pagerObject.transform);
        pager.SetOnPageChangeListener(this);
        // One frame lets the pager lay out: three pages give the normalized stops 0, 0.5 and 1,
        // the content becomes 3 × 600 = 1800 wide, and the radio group starts with its first
        // toggle on.
        EngineLoop.Step();
        Assert.Equal(new[] { 0f, 0.5f, 1f }, pager.points);
        Assert.Equal(new Vector2(1800, 400), pager.contentRect.sizeDelta);
        Assert.Equal(new[] { true, false, false }, States(pager.uiToggleRoot));

        // 0.6 lies closest to the stop 0.5, so the drag end should snap to page 1 within the 1.5
        // seconds run below, reporting exactly one finished move.
        pager.scrollView.horizontalNormalizedPosition = 0.6f;
        pager.OnEndDrag(new PointerEventData());
        EngineLoop.Run(1.5f);
        Assert.Equal(0.5f, pager.scrollView.horizontalNormalizedPosition);
        Assert.Equal(new[] { 1 }, movedTo);
        Assert.Equal(new[] { false, true, false }, States(pager.uiToggleRoot));

        // The link also runs the other way: selecting toggle 2 must scroll the pager to stop 1.
        Click(pager.uiToggleRoot, 2);
        EngineLoop.Run(1.5f);
        Assert.Equal(1f, pager.scrollView.horizontalNormalizedPosition);
        Assert.Equal(2, movedTo.Last());
        Assert.Equal(new[] { false, false, true }, States(pager.uiToggleRoot));
        // 0.4 lies between the stops 0 and 0.5, and the pages around it are expected as 1 then 0;
        // 0.9 is closest to stop 1, which is page 2.
        Assert.Equal(new[] { 1, 0 }, pager.GetAdjoinPage(0.4f));
        Assert.Equal(2, pager.GetLimitPage(0.9f));

        // In vertical mode page 0 is expected at vertical position 1, the reverse of the
        // horizontal stop 0.
        pager.direction = UIViewPager.MoveDirection.Vertical;
        pager.scrollView.verticalNormalizedPosition = 0;
        Click(pager.uiToggleRoot, 0);
        EngineLoop.Run(1.5f);
        Assert.Equal(1f, pager.scrollView.verticalNormalizedPosition);
        Assert.Equal(0, movedTo.Last());
        Assert.Equal(new[] { true, false, false }, States(pager.uiToggleRoot));
    }

    [Fact]
    public void TogglesKeepTheirSelectionWithinTheLimits()
    {
        EngineLoop.Clear();
        // Multiterm allows one to two selections, Radio exactly one, CheckBox zero or one.
        UIToggleRoot multi = Toggles(ToggleType.Multiterm, 3, 1, 2);
        UIToggleRoot radio = Toggles(ToggleType.Radio, 2, 1, 1);
        UIToggleRoot check = Toggles(ToggleType.CheckBox, 1, 0, 1);
        List<int> chosen = new List<int>();
        multi.SetToggleSelect(chosen.Add);
        // After one frame the Multiterm group enforces its minimum of one by turning the first
        // toggle on.
        EngineLoop.Step();
        Assert.Equal(new[] { true, false, false }, States(multi));

        Click(multi, 1);
        // With 0 and 1 on, the maximum of two is reached, so the click on 2 changes nothing.
        Click(multi, 2);
        Assert.Equal(new[] { true, true, false }, States(multi));
        Click(multi, 0);
        // After 0 is turned off, only 1 remains, and turning it off would go below the minimum, so
        // it stays on.
        Click(multi, 1);
        Assert.Equal(new[] { false, true, false }, States(multi));
        Assert.Equal(new[] { 1, 2, 1, 0 }, chosen);
        // Index 5 is beyond the three toggles; the result 0 and 1 shows it is ignored and the
        // existing selection of 1 is kept.
        multi.SelectToggles(new[] { 0, 5 });
        Assert.Equal(new[] { 0, 1 }, multi.GetSelectIndexs());
        // Trace: 0 off gives 1 only, 2 on gives 1 and 2, then 0 would make three and is refused.
        Click(multi, 0);
        Click(multi, 2);
        Click(multi, 0);
        Assert.Equal(new[] { false, true, true }, States(multi));

        Click(radio, 1);
        Assert.Equal(new[] { false, true }, States(radio));
        // Clicking the selected radio toggle again leaves it on, since a radio group keeps exactly
        // one.
        Click(radio, 1);
        Assert.Equal(new[] { false, true }, States(radio));

        // A minimum of zero lets the single checkbox go both on and off.
        Click(check, 0);
        Assert.True(check.m_Toggles[0].isOn);
        Click(check, 0);
        Assert.False(check.m_Toggles[0].isOn);
    }

    [Fact]
    public void TheInputLimitCountsCharacters()
    {
        EngineLoop.Clear();
        GameObject go = Ui("input");
        UIInputFieldLimit limit = go.AddComponent<UIInputFieldLimit>();
        limit.ifield = go.AddComponent<InputField>();
        limit.text = Ui("count", go.transform).AddComponent<Text>();
        EngineLoop.Step();
        // héllo has five characters but six UTF-8 bytes, so the shown 5 proves the counter counts
        // characters; it updates on assignment without a frame step.
        limit.ifield.text = "héllo";
        Assert.Equal("5", limit.text.text);
        limit.ifield.text = string.Empty;
        Assert.Equal("0", limit.text.text);
    }

    [Fact]
    public void AnimationGroupCallsBackOnceAfterTheLongest()
    {
        EngineLoop.Clear();
        UIAnimation[] anims = new UIAnimation[3];
        for (int i = 0; i < 3; i++) anims[i] = Ui("anim" + i).AddComponent<UIAnimation>();
        anims[0].time = 0.5f;
        anims[1].time = 0.4f;
        anims[1].playMode = UIAnimation.PlayMode.PingPong;
        anims[2].time = 0.6f;
        EngineLoop.Step();
        UIAnimationPlayer player = new UIAnimationPlayer();
        player.InitAnimations(anims.ToList());
        int calls = 0;
        player.PlayUIAnimation(() => calls++, 0);

        // At 0.3 s into its 0.5 s run, the first animation's x scale is expected between 0.4 and
        // 0.8.
        EngineLoop.Run(0.3f);
        Assert.InRange(anims[0].transform.localScale.x, 0.4f, 0.8f);
        // At 0.75 s the 0.6 s animation has ended but no callback is due yet; by 0.95 s it has
        // fired once.
        EngineLoop.Run(0.45f);
        Assert.Equal(0, calls);
        EngineLoop.Run(0.2f);
        Assert.Equal(1, calls);
        Assert.Equal(Vector3.one, anims[2].transform.localScale);
        // The ping-pong animation ends back at scale zero, while the others end at one.
        Assert.Equal(Vector3.zero, anims[1].transform.localScale);
        // A further second checks that the callback never repeats.
        EngineLoop.Run(1f);
        Assert.Equal(1, calls);
    }

    [Fact]
    public void UtilsSplitPagesAndConvertPositions()
    {
        // n stops split 0 to 1 into n − 1 equal gaps, so 4 gives thirds; a single page gives just
        // 0.
        Assert.Equal(new[] { 0f, 1f / 3f, 2f / 3f, 1f }, HUIUtils.SplitNumToRange(4));
        Assert.Equal(new[] { 0f }, HUIUtils.SplitNumToRange(1));
        // 0.4 snaps to 0.5, its nearest stop.
        Assert.Equal(0.5f, HUIUtils.LimitDistance(0.4f, new[] { 0f, 0.5f, 1f }));

        EngineLoop.Clear();
        GameObject camera = new GameObject("camera", typeof(Camera));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 10, -10);
        GameObject canvas = Ui("canvas");
        canvas.AddComponent<Canvas>();
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(360, 640);
        RectTransform item = (RectTransform)Ui("item", canvas.transform).transform;
        EngineLoop.Step();

        // A world point level with the camera, straight ahead, is expected at the centre of the
        // 360 × 640 canvas, which is 180, 320.
        Assert.Equal(new Vector3(180, 320, 0), HUIUtils.WorldToScreen(item, new Vector3(0, 10, 0)));
        // A screen point a quarter across at full height is scaled into canvas units: 90 of 360
        // wide and 640 high.
        Assert.Equal(new Vector2(90, 640), HUIUtils.ScaleUIPosition(item, new Vector2(Screen.width / 4f, Screen.height)));
        // The z of 10 is the distance from the camera; the middle of the right edge maps to a
        // point at the camera's height and to its right.
        Vector3 world = HUIUtils.ScreenToWorld(new Vector3(Screen.width, Screen.height / 2f, 10));
        Assert.Equal(10f, world.y, 3);
        Assert.True(world.x > 0);
    }

    [Fact]
    public void ColliderEventRelaysTriggerContacts()
    {
        EngineLoop.Clear();
        GameObject a = new GameObject("a", typeof(CircleCollider2D), typeof(ColliderEvent));
        a.GetComponent<CircleCollider2D>().isTrigger = true;
        GameObject b = new GameObject("b", typeof(CircleCollider2D));
        b.transform.position = new Vector3(5, 0, 0);
        List<string> seen = new List<string>();
        ColliderEvent relay = a.GetComponent<ColliderEvent>();
        relay.onTriggerEnterEvent = go => seen.Add("enter " + go.name);
        relay.onTriggerStayEvent = go => seen.Add("stay " + go.name);
        relay.onTriggerExitEvent = go => seen.Add("exit " + go.name);
        EngineLoop.Step();

        // b starts 5 units away; moving it onto a and stepping twice gives enter, then stay, and
        // moving it away gives exit.
        b.transform.position = new Vector3(0.5f, 0, 0);
        EngineLoop.Step();
        EngineLoop.Step();
        b.transform.position = new Vector3(5, 0, 0);
        EngineLoop.Step();
        Assert.Equal(new[] { "enter b", "stay b", "exit b" }, seen);

        b.transform.position = Vector3.zero;
        EngineLoop.Step();
        Object.Destroy(b);
        EngineLoop.Step();
        EngineLoop.Step();
        // The earlier exit is already in seen, so a count of one means destroying b while it
        // overlaps is expected to add no further exit.
        Assert.Equal(1, seen.Count(s => s.StartsWith("exit")));
    }
}
