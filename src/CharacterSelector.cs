/*
 * Runs the main-menu character carousel. Characters for a mission sit in a row along X, and
 * choosing one pans a camera holder to it, moves it forward in Z and clears its grey tint, while
 * the others are pushed back and greyed. InitializeCharacters must run before SetCharacter.
 * SetCharacter is first called with the -99 step to play an intro scroll, then with step
 * directions; newChar and newX carry the choice and camera target between calls. After each choice
 * UpdateCharacterSelectionButtons sets the play, unlock, free-run and subscribe buttons, and it
 * reruns on subscription changes.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class CharacterSelector : MonoBehaviour
{
    public MainMenuView view;
    public MainMenuController controller;
    public LeanTweenType leanType = LeanTweenType.easeOutBack;
    public float popinTime = 0.3f;
    public GameObject[] bundleElements;
    public TextMeshProUGUI timeLeftInBundle;

    public CameraSystem camSystem;
    public Transform cameraHolder;
    public Transform charHolder;
    public GameObject interactionHolder;
    public Vector3[] positions;
    public Vector3 defaultCharacterPosition;
    public GameObject selectButtonsUI;

    public float fadedCharacterZ = -368.44f;
    /// <summary>
    /// Local Z a selected character is tweened to; characters at the back sit at Z 0 (see
    /// MoveCharactersBack).
    /// </summary>
    public float centeredCharacterZ = 4f;
    /// <summary>
    /// X spacing between neighbouring characters and the camera distance per step; with 2.7, index
    /// 3 sits 8.1 to the right of defaultCharacterPosition.
    /// </summary>
    public float distanceBetweenCharacters = 2.7f;
    public LeanTweenType panToCharEase;
    public LeanTweenType moveCharToFrontEase;

    [Header("Panning parameters")] public float panToCharDuration = 0.3f;
    public float moveCharToFrontDuration = 0.3f;
    /// <summary>
    /// _GreyBlend value for unselected characters; the selected one is set to 0.
    /// </summary>
    public float maxGreyBlend = 0.75f;

    private GameObject[] characters;
    /// <summary>
    /// Set by InitializeCharacters; every selection method indexes into it, so it must be set
    /// first.
    /// </summary>
    private GameObject[] charactersForThisMission;
    /// <summary>
    /// Set by SetAllCharacters and read only by ShowAllChars and GetAllChars.
    /// </summary>
    private GameObject[] allCharacters;
    /// <summary>
    /// Buttons whose click handlers NavigateToShop invokes in array order to reach a shop tab.
    /// </summary>
    public Button[] buttonSequenceToButterflies;
    public Button[] buttonSequenceToLadybugs;
    public GameObject characterUI;
    public float autoScrollTime = 1f;
    public LeanTweenType autoScrollLean = LeanTweenType.easeOutQuad;
    /// <summary>
    /// Number of character widths the camera is offset by before the intro scroll eases it back to
    /// 0.
    /// </summary>
    public int autoScrollNrOfChars = 4;

    public NotEnoughButterfliesPanel notEnoughButterfliesPanel;

    /// <summary>
    /// Each entry's indices are the carousel indices it covers; UpdateCharacterSelectionButtons
    /// uses the first locked entry that covers newChar.
    /// </summary>
    public UnlockableCharacter[] unlockableCharacters;

    public TextMeshProUGUI labelUnlockPrice;
    public Image imageUnlock1;
    public Image imageUnlock2;
    public TextMeshProUGUI image1text;
    public TextMeshProUGUI image2text;
    public GameObject parentUnlockCharacters;
    [SerializeField] private GameObject buyCharactersButtonHolder;
    [SerializeField] private GameObject freeRunButtonHolder;
    [SerializeField] private TextMeshProUGUI freeRunTimer;
    /// <summary>
    /// Written only when UpdateCharacterSelectionButtons finds a match, so it keeps the last
    /// matched entry otherwise; read by OnButtonBuyUnlockableCharacter.
    /// </summary>
    private UnlockableCharacter selectedUnlockableCharacter;

    [SerializeField] private GameObject buttonSubscribe;
    [SerializeField] private GameObject buttonBigSubscribe;

    /// <summary>
    /// Index of the current selection, read by ShowInteractible and the button update.
    /// </summary>
    private int newChar;
    /// <summary>
    /// Camera target X, built up by step calls; it can run past the row length until the pan's
    /// completion handler wraps it.
    /// </summary>
    private float newX;
    /// <summary>
    /// Set when newX leaves the row range, so that the pan's completion handler wraps the camera
    /// back.
    /// </summary>
    public bool resetPostTween;

    /// <summary>
    /// One purchasable character. charName keys the price, currency, symbol and bundle lookups in
    /// Constants, the sprites and names fill the unlock button, and the analytics strings go into
    /// the purchase log.
    /// </summary>
    [Serializable]
    public class UnlockableCharacter
    {
        public Sprite bigCharSprite;
        public Sprite sprite1;
        public Sprite sprite2;
        public string sprite1Name;
        public string sprite2Name;
        public string charName;
        public string analyticsUnlockName; 
        public string analyticsShopSource; 
        public List<int> indices;
    }


    /// <summary>
    /// Unsubscribes, paired with OnEnable, so a disabled selector isn't refreshed by subscription
    /// changes.
    /// </summary>
    private void OnDisable()
    {
        if (selectButtonsUI != null)
        {
            selectButtonsUI.SetActive(false);
        }

        SingletonMonoPrefab<Constants>.Instance.OnSubscriptionInfoChanged -= OnSubscriptionInfoChanged;
    }

    private void OnEnable()
    {
        SingletonMonoPrefab<Constants>.Instance.OnSubscriptionInfoChanged += OnSubscriptionInfoChanged;
    }

    /// <summary>
    /// Any subscription change, including the one raised after a purchase, re-evaluates which
    /// buttons show.
    /// </summary>
    private void OnSubscriptionInfoChanged()
    {
        UpdateCharacterSelectionButtons();
    }

    public void SetAllCharacters(GameObject[] chars)
    {
        allCharacters = chars;
    }

    public GameObject[] GetAllChars()
    {
        return allCharacters;
    }

    /// <summary>
    /// Brings save data in line with the pair flags: isRenaAndAlyaUnlocked adds Alya and
    /// isCatAndAdrienUnlocked adds CatNoir, each only if absent, and it saves only when something
    /// was added.
    /// </summary>
    private void Awake()
    {
        var changed = false;

        if (SaveManager.Data.isRenaAndAlyaUnlocked)
        {
            if (!SaveManager.Data.unlockedCharacters.Contains(MissionHandler.Characters.Alya.ToString()))
            {
                SaveManager.Data.unlockedCharacters.Add(MissionHandler.Characters.Alya.ToString());
                changed = true;
            }
        }
        if (SaveManager.Data.isCatAndAdrienUnlocked)
        {
            if (!SaveManager.Data.unlockedCharacters.Contains(MissionHandler.Characters.CatNoir.ToString()))
            {
                SaveManager.Data.unlockedCharacters.Add(MissionHandler.Characters.CatNoir.ToString());
                changed = true;
            }
        }

        if (changed)
        {
            SaveManager.Instance.SaveLocally();
        }
    }

    /// <summary>
    /// Spaces the characters from defaultCharacterPosition along X (index 2 lands at +5.4 with a
    /// spacing of 2.7), greys them all, then shows them together with the character UI.
    /// </summary>
    public void InitializeCharacters(GameObject[] chars)
    {
        charactersForThisMission = chars;
        for (int i = 0; i < charactersForThisMission.Length; i++)
        {
            charactersForThisMission[i].transform.localPosition = defaultCharacterPosition +
                                                                  new Vector3(distanceBetweenCharacters * i, 0, 0);
            charactersForThisMission[i].GetComponent<CharacterInformation>().characterMaterial
                .SetFloat("_GreyBlend", maxGreyBlend);
        }

        characterUI.SetActive(true);
        ShowAllCharsForThisMission(true);
    }

    /// <summary>
    /// Snaps without tweening: character i goes to the front Z and the camera to -i times the
    /// spacing, so i = 2 puts it at -5.4. The grey blend is not changed.
    /// </summary>
    public void SetDefaultCharacter(int i)
    {
        charactersForThisMission[i].transform.localPosition = new Vector3(
            charactersForThisMission[i].transform.localPosition.x, charactersForThisMission[i].transform.localPosition.y,
            centeredCharacterZ);
        cameraHolder.transform.localPosition = new Vector3(-i * distanceBetweenCharacters,
            cameraHolder.transform.localPosition.y, cameraHolder.transform.localPosition.z);
    }

    /// <summary>
    /// Buys the entry picked by the last button update; UpdateCharacterSelectionButtons wires this
    /// to the unlock button.
    /// </summary>
    public void OnButtonBuyUnlockableCharacter()
    {
        OnClickBuyCharacters(selectedUnlockableCharacter.charName, selectedUnlockableCharacter.analyticsUnlockName, selectedUnlockableCharacter.analyticsShopSource, selectedUnlockableCharacter.bigCharSprite);
    }

    /* Checks for currency and unlocks the character */
    private void OnClickBuyCharacters(string aName, string aCharUnlockName, string aAnalyticsButtonName, Sprite aCharacterSprite)
    {
        // Currency and price are both looked up by character name.
        Currency curr = SingletonMonoPrefab<Constants>.Instance.GetCurrencyFor(aName);
        int price = SingletonMonoPrefab<Constants>.Instance.GetPriceFor(aName);

        // With enough currency the unlock and free-run UI are hidden and play is restored before
        // the charge.
        if (SaveManager.Data.economy.Get(curr) >= price)
        {
            parentUnlockCharacters.SetActive(false);
            freeRunTimer.transform.parent.gameObject.SetActive(false);
            view.buttonPlay.gameObject.SetActive(true);
            if (buttonSubscribe.activeSelf)
            {
                buttonSubscribe.SetActive(false);
            }

            // Adding a negative amount deducts the price, and the save right after keeps the
            // charge and the unlock together.
            SaveManager.Data.economy.Add(curr, -price);
            SaveManager.Data.unlockedCharacters.Add(aName);
            SaveManager.Instance.SaveLocally();
            // Raising this event makes OnSubscriptionInfoChanged rerun the button update, which
            // now finds the character unlocked.
            SingletonMonoPrefab<Constants>.Instance.NotifySubscriptionInfoChanged();

            LogUnlockTransaction(aCharUnlockName, price, curr);
        }
        else
        {
            // Short of currency: the panel opens with the pack for that currency and is given this
            // selector. For any other currency no panel opens, but the carousel UI is still
            // hidden.
            if (curr == Currency.Butterflies)
            {
                notEnoughButterfliesPanel.GetComponent<MenuActivator>().Activate();
                notEnoughButterfliesPanel.ShowBFPack(price, aCharacterSprite, this);
            }
            else if (curr == Currency.Ladybugs)
            {
                notEnoughButterfliesPanel.GetComponent<MenuActivator>().Activate();
                notEnoughButterfliesPanel.ShowLBPack(price, aCharacterSprite, this);
            }

            characterUI.SetActive(false);
            selectButtonsUI.SetActive(false);
        }
    }

    /// <summary>
    /// Replays a fixed click sequence to reach a shop tab; any currency other than Ladybugs uses
    /// the butterflies sequence. The carousel UI is hidden afterwards.
    /// </summary>
    public void NavigateToShop(Currency shopTabToOpen)
    {
        if (shopTabToOpen == Currency.Ladybugs)
        {
            foreach (var b in buttonSequenceToLadybugs)
            {
                b.onClick.Invoke();
            }
        }
        else
        {
            foreach (var b in buttonSequenceToButterflies)
            {
                b.onClick.Invoke();
            }
        }

        characterUI.SetActive(false);
        selectButtonsUI.SetActive(false);
    }

    /// <summary>
    /// Non-negative modulo: mod(-1, 5) gives 4, where -1 % 5 gives -1.
    /// </summary>
    int mod(int x, int m)
    {
        int r = x % m;
        return r < 0 ? r + m : r;
    }

    void Reset()
    {
        // Puts the camera holder back at X 0, the start of the row, and keeps Y and Z.
        cameraHolder.localPosition = new Vector3(0, cameraHolder.localPosition.y, cameraHolder.localPosition.z);
    }

    /// <summary>
    /// Called when the intro scroll finishes, or at once when there is a single character. It pops
    /// in the interaction UI, shows the select buttons, brings newChar forward and clears its grey.
    /// It does nothing if the object was deactivated in the meantime.
    /// </summary>
    void ShowInteractible()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }

        LeanTween.scale(interactionHolder, Vector3.one, popinTime).setEase(leanType);
        selectButtonsUI.SetActive(true);

        MoveCharToZ(charactersForThisMission[newChar], centeredCharacterZ);
        charactersForThisMission[newChar].GetComponent<CharacterInformation>().characterMaterial
            .SetFloat("_GreyBlend", 0);
    }

    /// <summary>
    /// Intro scroll: the camera jumps autoScrollNrOfChars widths left (4 × 2.7 = 10.8 with the
    /// defaults), then eases back to 0.
    /// </summary>
    void TweenCam()
    {
        cameraHolder.localPosition -= new Vector3(autoScrollNrOfChars * distanceBetweenCharacters, 0, 0);
        LeanTween.moveLocalX(cameraHolder.gameObject, 0, autoScrollTime).setEase(autoScrollLean)
            .setOnComplete(ShowInteractible);
        // newX is set to 0 to match where the camera ends, replacing the index-based value
        // SetCharacter assigned.
        newX = 0;
    }

    /// <summary>
    /// A step of -99 marks the first selection, which plays the intro scroll; any other
    /// value is the step added to newX, so callers are expected to pass a step direction rather
    /// than an index.
    /// </summary>
    public void SetCharacter(int i, int step = -99)
    {
        newChar = i;
        var nrOfChars = charactersForThisMission.Length;
        // Stops a running pan or intro scroll on the camera before a new one starts.
        LeanTween.cancel(cameraHolder.gameObject);
        if (step == -99)
        {
            // Kept hidden until ShowInteractible scales it back in.
            interactionHolder.transform.localScale = Vector3.zero;
            newX = i * distanceBetweenCharacters;
            camSystem.Setup(distanceBetweenCharacters, nrOfChars);
            // With one character there is nothing to scroll past, so the UI shows at once. The
            // select buttons are then hidden again, since there is nothing to step to.
            if (nrOfChars > 1)
            {
                MoveCharactersBack();
                TweenCam();
            }
            else
            {
                ShowInteractible();
                selectButtonsUI.SetActive(false);
            }
        }
        else
        {
            // Step mode: any character that is forward is pushed back and greyed before the new
            // one comes forward.
            MoveCharactersBack();
            // The target moves by step widths from the previous target, not from i; newX 0 with
            // step -1 gives -2.7.
            newX = newX + step * distanceBetweenCharacters;
            // Past the row length (5 characters × 2.7 = 13.5) the pan still plays, and the
            // completion handler wraps it afterwards.
            if (Mathf.Abs(newX) > distanceBetweenCharacters * nrOfChars)
            {
                resetPostTween = true;
            }

            LeanTween.moveLocalX(cameraHolder.gameObject, newX, panToCharDuration).setEase(panToCharEase)
                .setOnComplete(() =>
                {
                    if (resetPostTween)
                    {
                        camSystem.Setup(distanceBetweenCharacters, nrOfChars);
                        float finalPos;
                        // The camera wraps by one row length toward zero: with 5 characters, 16.2
                        // becomes 16.2 − 13.5 = 2.7 and −16.2 becomes −2.7. It is placed there
                        // instantly.
                        if (newX > 0)
                        {
                            finalPos = newX - nrOfChars * distanceBetweenCharacters;
                        }
                        else
                        {
                            finalPos = newX + nrOfChars * distanceBetweenCharacters;
                        }

                        cameraHolder.localPosition = new Vector3(finalPos, cameraHolder.localPosition.y,
                            cameraHolder.localPosition.z);
                        newX = finalPos;
                        resetPostTween = false;
                    }
                });
            // The chosen character comes forward alongside the pan, not after it.
            MoveCharToZ(charactersForThisMission[i], centeredCharacterZ);
            charactersForThisMission[i].GetComponent<CharacterInformation>().characterMaterial
                .SetFloat("_GreyBlend", 0);
        }

        // Buttons are refreshed in both modes for the index just chosen.
        UpdateCharacterSelectionButtons();
    }

    /// <summary>
    /// Starts from the default state, with play shown and the unlock, timer and subscribe buttons
    /// hidden. It then takes the first entry that has a positive price, no subscription, no unlock
    /// yet, and indices covering newChar; no later entry is checked. If nothing matches, the
    /// default state stays.
    /// </summary>
    void UpdateCharacterSelectionButtons()
    {
        freeRunTimer.transform.parent.gameObject.SetActive(false);
        parentUnlockCharacters.SetActive(false);
        buttonSubscribe.SetActive(false);
        buttonBigSubscribe.SetActive(false);
        view.buttonPlay.gameObject.SetActive(true);

        foreach (var unlockableCharacter in unlockableCharacters)
        {
            // Bundle elements are hidden for each entry checked, so only the matched entry can
            // turn them back on.
            ChangeBundleStatus(false);
            int price = SingletonMonoPrefab<Constants>.Instance.GetPriceFor(unlockableCharacter.charName);

            if (price > 0
                && !SingletonMonoPrefab<Constants>.Instance.IsSubscribed
                && !SaveManager.Data.unlockedCharacters.Contains(unlockableCharacter.charName)
                && unlockableCharacter.indices.Contains(newChar))
            {
                selectedUnlockableCharacter = unlockableCharacter;

                var bundleActive = SingletonMonoPrefab<Constants>.Instance
                    .CheckForActiveBundle(unlockableCharacter.charName);

                // For an eligible player with an active bundle, the big subscribe button replaces
                // the unlock button and play stays visible.
                if (bundleActive && SingletonMonoPrefab<Constants>.Instance.IsEligibleForSubscription)
                {
                    buttonBigSubscribe.SetActive(true);
                }
                else
                {
                    parentUnlockCharacters.SetActive(true);

                    imageUnlock1.sprite = unlockableCharacter.sprite1;
                    image1text.text = unlockableCharacter.sprite1Name;
                    imageUnlock2.sprite = unlockableCharacter.sprite2;
                    image2text.text = unlockableCharacter.sprite2Name;

                    // Listeners are cleared first, because this method reruns on every selection
                    // and subscription change.
                    parentUnlockCharacters.GetComponent<Button>().onClick.RemoveAllListeners();

                    string heroesPairName = SingletonMonoPrefab<Constants>.Instance.GetHeroPairKey(unlockableCharacter.charName);
                    // GetFreeRunStatus checks the play button, so it has to run before the next
                    // line hides it.
                    bool showFreeRun = GetFreeRunStatus(heroesPairName);
                    view.buttonPlay.gameObject.SetActive(false);
                    buyCharactersButtonHolder.SetActive(!showFreeRun);
                    freeRunButtonHolder.SetActive(showFreeRun);

                    if (showFreeRun)
                    {
                        // The first callback given to OnButtonPlayFree marks the pair's single
                        // free run as used, sets the next date 24 hours from local DateTime.Now,
                        // saves, and flags the run as free. The second callback shows the unlock
                        // button again.
                        parentUnlockCharacters.GetComponent<Button>().onClick.AddListener(() =>
                        {
                            controller.OnButtonPlayFree(
                                () => {
                                    SaveManager.Data.singleFreeRunsUsedPerChar.Set(heroesPairName + Constants.singleFreeRunPrefKey, 1);

                                    DateTime newNextTime = DateTime.Now.AddHours(24);
                                    SaveManager.Data.nextAvailableFreeRunDate.Set(heroesPairName + Constants.nextFreeRunDatePrefKey, newNextTime);
                                    SaveManager.Instance.SaveLocally();

                                    PersistentData.WasFreeRun = true;

                                },
                                () => {
                                    parentUnlockCharacters.SetActive(true);
                                }
                            );
                        });
                    }
                    else
                    {
                        parentUnlockCharacters.GetComponent<Button>().onClick
                            .AddListener(OnButtonBuyUnlockableCharacter);
                    }

                    // Bundle elements come back only for the matched entry, and only while its
                    // bundle is active.
                    ChangeBundleStatus(bundleActive);

                    buttonSubscribe.SetActive(SingletonMonoPrefab<Constants>.Instance.IsEligibleForSubscription);

                    // The price number is followed by the currency symbol for this character.
                    labelUnlockPrice.text = price +
                                            SingletonMonoPrefab<Constants>.Instance.GetSymbolFor(unlockableCharacter
                                                .charName);

                    if (bundleActive)
                    {
                        timeLeftInBundle.text = SingletonMonoPrefab<Constants>.Instance.GetRemainingHeroBundleTime();
                    }
                }

                break;
            }
        }
    }

    /// <summary>
    /// False unless play is active and interactable, free runs are on in config and an ad is ready.
    /// In timed mode the run is free once server time reaches the stored date, and a missing date
    /// defaults to now, so it counts as available. In untimed mode the run is free until the pair's
    /// used count is 1.
    /// </summary>
    private bool GetFreeRunStatus(string pairName)
    {
        // The timer is hidden first, so it shows only when a timed run is still pending.
        freeRunTimer.transform.parent.gameObject.SetActive(false);

        if (!view.buttonPlay.gameObject.activeInHierarchy || !view.buttonPlay.interactable)
        {
            return false;
        }
        if (Constants.Config.freeRunOptions.hasFreeRun && PersistentSelfGeneratingSingleton<AdsManager>.Instance.IsAdReady())
        {
            if(Constants.Config.freeRunOptions.isTimed)
            {
                DateTime now = PersistentSelfGeneratingSingleton<TimeKeeper>.Instance.GetLegitServerNowTime();
                DateTime nextRunTime = SaveManager.Data.nextAvailableFreeRunDate.Get(pairName + Constants.nextFreeRunDatePrefKey, now);

                if (now >= nextRunTime)
                {
                    return true;
                }
                else
                {
                    // A pending timed run shows the countdown label and returns false.
                    freeRunTimer.transform.parent.gameObject.SetActive(true);
                    freeRunTimer.text = GetRemainingFreeRunTime(nextRunTime);

                    return false;
                }
            }
            else
            {
                int freeRunsDone = SaveManager.Data.singleFreeRunsUsedPerChar.Get(pairName + Constants.singleFreeRunPrefKey, 0);
                // Only the value 1 counts as used, which is the value the free-run click handler
                // writes.
                if (freeRunsDone != 1)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Measured against server time using only the Hours and Minutes parts, so whole days drop out:
    /// 25h 30m left reads 1h 30m after the localized label.
    /// </summary>
    public string GetRemainingFreeRunTime(DateTime nextRunTime)
    {
        DateTime now = PersistentSelfGeneratingSingleton<TimeKeeper>.Instance.GetLegitServerNowTime();
        TimeSpan remainingTime = nextRunTime - now;
        int minutes = remainingTime.Minutes;
        int hours = remainingTime.Hours;

        return string.Format("{0}: {1}h {2}m", Loc.Get(231), hours, minutes);
    }

    private void ChangeBundleStatus(bool active)
    {
        foreach (var be in bundleElements)
        {
            be.SetActive(active);
        }
    }

    /// <summary>
    /// Cancels any tween on the object, including an unfinished push back, before tweening it to z.
    /// </summary>
    void MoveCharToZ(GameObject go, float z)
    {
        LeanTween.cancel(go);
        LeanTween.moveLocalZ(go, z, moveCharToFrontDuration).setEase(moveCharToFrontEase);
    }

    /// <summary>
    /// Only characters away from Z 0, either forward or still moving, are greyed and retweened to
    /// 0.
    /// </summary>
    void MoveCharactersBack()
    {
        for (int i = 0; i < charactersForThisMission.Length; i++)
        {
            if (charactersForThisMission[i].transform.localPosition.z != 0)
            {
                charactersForThisMission[i].GetComponent<CharacterInformation>()
                    .characterMaterial.SetFloat("_GreyBlend", maxGreyBlend);
                LeanTween.cancel(charactersForThisMission[i]);
                LeanTween.moveLocalZ(charactersForThisMission[i], 0, moveCharToFrontDuration)
                    .setEase(moveCharToFrontEase);
            }
        }
    }

    void ShowAllCharsForThisMission(bool value)
    {
        for (int i = 0; i < charactersForThisMission.Length; i++)
        {
            charactersForThisMission[i].SetActive(value);
        }
    }

    /// <summary>
    /// Uses the array from SetAllCharacters, which must be set first.
    /// </summary>
    public void ShowAllChars(bool value)
    {
        for (int i = 0; i < allCharacters.Length; i++)
        {
            allCharacters[i].SetActive(value);
        }
    }

    /// <summary>
    /// Builds nested dictionaries for one analytics transaction: a single item, the character with
    /// amount 1, and a single virtual-currency spend of price.
    /// </summary>
    private void LogUnlockTransaction(string product, int price, Currency curr)
    {
        var itemValues = new Dictionary<string, object>();
        var itemEvent = new Dictionary<string, object>();
        var item = new Dictionary<string, object>();
        item.Add("itemAmount", 1);
        item.Add("itemName", product);
        item.Add("itemType", "PlayableCharacter");
        itemEvent.Add("item", item);
        var itemsEvents = new object[] { itemEvent };
        itemValues.Add("items", itemsEvents);

        // Butterflies are logged as PREMIUM and every other currency as GRIND.
        var currType = curr == Currency.Butterflies ? "PREMIUM" : "GRIND";
        var gameValues = new Dictionary<string, object>();
        var spendEvent = new Dictionary<string, object>();
        var virtualCurrency = new Dictionary<string, object>();
        virtualCurrency.Add("virtualCurrencyAmount", price);
        virtualCurrency.Add("virtualCurrencyName", curr.ToString());
        virtualCurrency.Add("virtualCurrencyType", currType);
        spendEvent.Add("virtualCurrency", virtualCurrency);
        var spendEvents = new object[] { spendEvent };
        gameValues.Add("virtualCurrencies", spendEvents);

        Anl.LogTransactionDict("UnlockCharacter", itemValues, gameValues);
    }
}
