/*
 * Drives the loading bar shown while asset bundles download. A coroutine moves progress toward 0.8
 * in two timed phases. The asset manager's ready event jumps progress to full. Its failure event
 * stops the bar and polls a URL until a request succeeds, then restarts the fill. Update turns
 * progress into the fill's horizontal scale every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public class LoadingAssetbundlesScreen : MonoBehaviour
{
    public GameObject LoadingBar;
    public GameObject LoadingBarFill;
    public TextMeshProUGUI LoadMessage;

    float progress = 0;
    bool isDownloadFail;
    Coroutine fillRoutine;

    private void OnEnable()
    {
        SingletonMonoPersistent<AssetManager>.Instance.OnAssetsReady += FillLoadingBarFully;
        SingletonMonoPersistent<AssetManager>.Instance.OnDownloadFailed += OnDownloadFail;
    }

    private void OnDisable()
    {
        // Handlers are removed only while the manager instance still exists.
        if (SingletonMonoPersistent<AssetManager>.InstanceExists)
        {
            SingletonMonoPersistent<AssetManager>.Instance.OnAssetsReady -= FillLoadingBarFully;
            SingletonMonoPersistent<AssetManager>.Instance.OnDownloadFailed -= OnDownloadFail;
        }
    }

    private void Start()
    {
        LoadMessage.text = Loc.Get("CHECKING_UPDATES_KEY");
        fillRoutine = StartCoroutine(FillLoadingBar());
    }

    IEnumerator FillLoadingBar()
    {
        LoadingBar.SetActive(true);
        progress = 0;
        // First phase: 75 steps of 0.002 reach 0.15, each after at least 0.01 real seconds, so
        // time scale does not slow it.
        while (progress < 0.15f)
        {
            progress += 0.002f;
            yield return new WaitForSecondsRealtime(0.01f);
        }

        // If a failure arrives while the download is being checked, the fill stops before the
        // message changes.
        if (isDownloadFail) yield break;

        LoadMessage.text = Loc.Get("DOWN_ASSETS_KEY");
        yield return new WaitForSecondsRealtime(0.5f);

        // Second phase: 650 steps of 0.001 move progress from 0.15 to 0.8. Only the ready event
        // takes it to 1.
        while (progress < 0.8f)
        {
            progress += 0.001f;
            yield return new WaitForSecondsRealtime(0.01f);
        }
    }

    void FillLoadingBarFully()
    {
        if (fillRoutine != null) StopCoroutine(fillRoutine);
        progress = 1;
    }

    void OnDownloadFail()
    {
        isDownloadFail = true;
        if (fillRoutine != null) StopCoroutine(fillRoutine);
        LoadMessage.text = Loc.Get("NO_INTERNET_ODR_KEY");
        LoadingBar.SetActive(false);

        StartCoroutine(CheckInternet());
    }

    IEnumerator CheckInternet()
    {
        yield return new WaitForSecondsRealtime(1f);

        // A failed request waits one more second and starts a fresh check, so polling repeats
        // until a request returns no error.
        WWW connTest = new WWW("https://www.google.com/");
        while (!connTest.isDone)
        {
            yield return new WaitForEndOfFrame();
        }

        if (connTest.error != null)
        {
            StartCoroutine(CheckInternet());
        }
        else
        {
            isDownloadFail = false;
            fillRoutine = StartCoroutine(FillLoadingBar());
        }

        Debug.Log("====ping ok: " + connTest.text);
    }

    void Update()
    {
        // Progress runs from 0 to 1 and becomes the fill's x scale, so 0.5 shows a half-filled
        // bar.
        LoadingBarFill.transform.localScale = new Vector3(progress, 1, 1);
    }
}
