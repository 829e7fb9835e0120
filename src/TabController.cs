/*
 * Horizontal tab pager for the shop, built on MenuDrag. Each tab's scroll view sits in a holder
 * shifted right by one shop width per index, and one top holder slides left by tabNo widths to
 * show a tab. SetupScrollHolders must run before dragging or switching, since it sets that width,
 * the screen-to-UI ratio and the drag thresholds. Each drag is locked to one axis: vertical
 * movement is left to the ScrollRects, while horizontal movement disables them, drags the pager
 * and, once past the switch threshold, changes tab; shorter drags snap back.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TabController : MenuDrag
{
    [Header("Tab info")]
    public TabInfo[] Tabs;
    public RectTransform tabCursor;
    public float cursorOffsetFix;
    public RectTransform topScrollsHolder; 
    public GameObject[] scrollHolders;
    public ScrollRect[] scrollRects;
    public LeanTweenType autoSwipeEase;
    public LeanTweenType snapBackSwipeEase;
    private LTDescr swipeTween;
    public float distanceBetweenScrolls;

    private float screenPosToUIPosRatio;
    public int currentTab;

    [Range(0, 100)]
    public float minimumScreenPercentageDistanceToStartDrag;
    [Range(0, 100)]
    public float minimumScreenPercentageDistanceToChangeTab;

    private float minDragDistanceToSwitchTab;
    private float minDistanceToStartDrag;

    private bool tweenLock;

    private float initialY;

    private float deltaY;
    private float deltaX;
    private bool verticalDragStarted;
    private bool horizontalDragStarted;

    private float minDistanceToLockAxis;

    [Header("Left-Right scrolling settings")]
    public float autoSwipeScrollDuration = 0.4f;
    public float snapBackScrollDuration = 0.4f;
    public float goToTopOfScrollDuration = 0.2f;

    private void OnEnable()
    {
        base.OnEnable();
        // The axis-lock threshold is 2% of the screen width, so 21.6 pixels on a screen 1080
        // pixels wide.
        minDistanceToLockAxis = Screen.width * 0.02f;
    }

    private void OnDisable()
    {
        // The scroll-to-top tween targets the parent and finds no ScrollRect once the shop is closed.
        LeanTween.cancel(gameObject.transform.parent.gameObject);
    }

    public void SetupScrollHolders(RectTransform shopRect)
    {
        // One tab step equals the shop rect's width.
        distanceBetweenScrolls = shopRect.rect.xMax - shopRect.rect.xMin;

        for (int i = 0; i < scrollHolders.Length; i++)
        {
            scrollRects[i].transform.parent = scrollHolders[i].transform;
            // Holder i is moved right by i widths, so with a width of 800 the holder at i = 2
            // gains 1600 on x; the shift adds to the current position, so another call shifts the
            // holders again.
            scrollHolders[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(scrollHolders[i].GetComponent<RectTransform>().anchoredPosition.x + (i * distanceBetweenScrolls), scrollHolders[i].GetComponent<RectTransform>().anchoredPosition.y);
        }

        // Converts screen pixels to UI units: with a width of 800 on a screen 1080 pixels wide, a
        // 400-pixel drag moves the holder about 296 units.
        screenPosToUIPosRatio = distanceBetweenScrolls / Screen.width;

        // The inspector percentages become pixels, so 25 on a screen 1080 pixels wide gives 270.
        minDragDistanceToSwitchTab = (minimumScreenPercentageDistanceToChangeTab / 100) * Screen.width;
        minDistanceToStartDrag = (minimumScreenPercentageDistanceToStartDrag / 100) * Screen.width;
    }

    public void ShowTab(int tabNo)
    {
        GoToTopOfTab(tabNo);
        string levelNumber = SaveManager.Data.lastSelectedLevel.ToString();
        // Single-digit level numbers are padded with a leading zero, so 7 is logged as "07".
        if (levelNumber.Length <= 1)
            levelNumber = "0" + levelNumber;
        string levelType = SaveManager.Data.lastSelectedLevelType;
        string uiName = "N/A";
        switch (tabNo)
        {
            case 0:
                uiName = "heros";
                break;
            case 1:
                uiName = "ladybugs";
                break;
            case 2:
                uiName = "butterflies";
                break;
            case 3:
                uiName = "gifts";
                break;
            case 4:
                uiName = "powerup";
                break;
            default:
                uiName = "N/A";
                break;
        }

        Anl.Log(Anl.Event.uiInteraction,
            Anl.Params.UIAction, "Swipe",
            Anl.Params.UILocation, "mainShop",
            Anl.Params.UIName, uiName,
            Anl.Params.UIType, "TabScroll",
            Anl.Params.missionID, levelNumber,
            Anl.Params.missionType, levelType);
        Anl.SetShopTab(tabNo);
        ShowTabWithParam(tabNo, autoSwipeScrollDuration, autoSwipeEase);
    }

    public void ShowTabWithParam(int tabNo, float scrollDuration, LeanTweenType scrollEase)
    {
        // Every tab icon is hidden first, so only the chosen tab's icon is left active.
        for (int i = 0; i < Tabs.Length; i++)
        {
            Tabs[i].activeIcon.SetActive(false);
        }
        // Any running swipe and every other tween on this object are cancelled, so a new swipe
        // never competes with an old one for the holder position.
        if (swipeTween != null)
        {
            swipeTween.cancel();
        }
        LeanTween.cancel(gameObject);
        // Tweens the top holder from its current x to -tabNo times the width, so tab 2 with a
        // width of 800 ends at -1600.
        swipeTween = LeanTween.value(gameObject, TweenScrollsPosition, topScrollsHolder.anchoredPosition.x, -tabNo * distanceBetweenScrolls, scrollDuration).setEase(scrollEase);
        Tabs[tabNo].activeIcon.SetActive(true);
        StartCoroutine(SetCursorCRT(tabNo));

        // The animated scroll to the top runs only when the tab actually changes; ShowTab has
        // already jumped the target tab to the top at once.
        if (currentTab != tabNo)
        {
            GoToTopOfTabInTime(tabNo);
        }
        currentTab = tabNo;
    }

    public void SnapBack(int tabNo)
    {
        ShowTabWithParam(tabNo, snapBackScrollDuration, snapBackSwipeEase);
    }

    private void TweenScrollsPosition(float value)
    {
        topScrollsHolder.anchoredPosition = new Vector2(value, topScrollsHolder.anchoredPosition.y);
    }

    private IEnumerator SetCursorCRT(int tabNo)
    {
        yield return new WaitForEndOfFrame();

        // The cursor is placed at the end of the frame, at the tab's x minus cursorOffsetFix,
        // keeping its own y and z.
        tabCursor.position = new Vector3(Tabs[tabNo].transform.position.x - cursorOffsetFix, tabCursor.position.y, tabCursor.position.z);
    }

    public void GoToTopOfTab(int tabNo)
    {
        Tabs[tabNo].tabScrollView.GetComponentInParent<ScrollRect>().verticalNormalizedPosition = 1;
    }

    public void GoToTopOfTabInTime(int tabNo)
    {
        // The tween belongs to the parent object, which OnDisable cancels; the tab's GameObject is
        // passed as the update parameter so the callback can find that tab's ScrollRect.
        LeanTween.value(gameObject.transform.parent.gameObject, TweenScrollPositionToTop, Tabs[tabNo].tabScrollView.GetComponentInParent<ScrollRect>().verticalNormalizedPosition, 1, goToTopOfScrollDuration)
            .setOnUpdateParam(Tabs[tabNo].gameObject);
    }

    private void TweenScrollPositionToTop(float value, object tab)
    {
        ((GameObject)tab).GetComponent<TabInfo>().tabScrollView.GetComponentInParent<ScrollRect>().verticalNormalizedPosition = value;
    }

    private void Update()
    {
        base.Update();
        // Releasing the button clears both axis locks and turns vertical scrolling back on for the
        // next gesture.
        if(Input.GetMouseButtonUp(0))
        {
            verticalDragStarted = false;
            horizontalDragStarted = false;
            ChangeVerticalDragStatus(true);
        }
    }

    private void ChangeVerticalDragStatus(bool isEnabled)
    {
        for (int i = 0; i < scrollRects.Length; i++)
        {
            scrollRects[i].enabled = isEnabled;
        }
    }

    protected override void OnDragStarted()
    {
        base.OnDragStarted();
        initialY = Input.mousePosition.y;
    }

    protected override void OnDrag()
    {
        base.OnDrag();
        // Once a drag is locked to vertical, all horizontal handling is skipped until the button
        // is released.
        if(verticalDragStarted)
        {
            return;
        }
        deltaY = Mathf.Abs(Input.mousePosition.y - initialY);
        deltaX = Mathf.Abs(Input.mousePosition.x - initialX);
        // Vertical movement wins if it passes the threshold first; after the horizontal lock is
        // set, vertical movement can no longer take over.
        if (deltaY > minDistanceToLockAxis && !horizontalDragStarted)
        {
            verticalDragStarted = true;
            return;
        }
        if (deltaX > minDistanceToLockAxis && !horizontalDragStarted)
        {
            horizontalDragStarted = true;
            ChangeVerticalDragStatus(false);
        }

        // Drags shorter than minDistanceToStartDrag do not move the pager; longer drags move it by
        // this frame's delta times the ratio, but only while the new x stays strictly between 0
        // and the last tab's offset.
        if (Mathf.Abs(currentDragDistance) > minDistanceToStartDrag)
        {
            if (topScrollsHolder.anchoredPosition.x + (currentDragDelta * screenPosToUIPosRatio) < 0)
            {
                if (topScrollsHolder.anchoredPosition.x + (currentDragDelta * screenPosToUIPosRatio) > (Tabs.Length - 1) * -distanceBetweenScrolls)
                {
                    topScrollsHolder.anchoredPosition = new Vector2(topScrollsHolder.anchoredPosition.x + (currentDragDelta * screenPosToUIPosRatio), topScrollsHolder.anchoredPosition.y);
                }
            }
        }

        // A leftward drag, with negative distance, past the threshold goes to the next tab, and a
        // rightward drag goes back; CancelDrag is called right after each switch.
        if (currentDragDistance < -minDragDistanceToSwitchTab && currentTab < Tabs.Length - 1)
        {
            ShowTab(currentTab + 1);
            CancelDrag();
        }

        if (currentDragDistance > minDragDistanceToSwitchTab && currentTab > 0)
        {
            ShowTab(currentTab - 1);
            CancelDrag();
        }
    }

    protected override void OnDragEnded()
    {
        // A drag between the start and switch thresholds returns to the current tab, and so does a
        // holder left beyond either end of the tab row.
        if (Mathf.Abs(currentDragDistance) < minDragDistanceToSwitchTab && Mathf.Abs(currentDragDistance) > minDistanceToStartDrag)
        {
            SnapBack(currentTab);
        }

        if (topScrollsHolder.anchoredPosition.x > 0 || topScrollsHolder.anchoredPosition.x < (Tabs.Length - 1) * -distanceBetweenScrolls)
        {
            SnapBack(currentTab);
        }
        base.OnDragEnded();
    }
}

/// <summary>
/// Per-tab references: the icon shown while the tab is selected, and the object whose parent
/// ScrollRect scrolls that tab vertically.
/// </summary>
public class TabInfo : MonoBehaviour
{
    public GameObject activeIcon;
    public GameObject tabScrollView;
}
