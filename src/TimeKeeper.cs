/*
 * Formats and computes time values for timers: SecondsRemaining measures how much of a saved wait
 * is left against GetLegitServerNowTime, which uses the device clock in debug mode and
 * UnbiasedTime otherwise. The web-request coroutines wait, fetch a URL and route the result to
 * success, failure or timeout handlers; the TryToGetTime methods feed fetched text to SetTime and
 * schedule another attempt after getLegitTimeRate seconds when it fails.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class TimeKeeper : PersistentSelfGeneratingSingleton<TimeKeeper> {
    [SerializeField] float getLegitTimeRate = 5;

    public bool HasLegitTime {
        get {
            return true;
        }
    }

    string timeUrl = "https://google.com/";

    /// <summary>
    /// Splits a second count into days, hours, minutes and seconds and leaves out leading zero
    /// units; e.g. 90061 gives 1 day, 1 hour, 1 minute and 1 second, shown as "1 day 01:01:01",
    /// while 75 gives "01:15".
    /// </summary>
    public static string FormatSeconds(int aSeconds) {
        int sec = aSeconds % 60;
        int min = (aSeconds / 60) % 60;
        int hour = (aSeconds / 3600) % 24;
        int days = (aSeconds / 3600) / 24;
        if (days > 0) {
            return days > 1 ? string.Format("{0} days {1:D2}:{2:D2}:{3:D2}", days, hour, min, sec) : string.Format("{0} day {1:D2}:{2:D2}:{3:D2}", days, hour, min, sec);
        }
        if (hour > 0) {
            return string.Format("{0:D2}:{1:D2}:{2:D2}", hour, min, sec);
        }
        if (min > 0) {
            return string.Format("{0:D2}:{1:D2}", min, sec);
        }
        return string.Format("{0:D2}", sec);
    }

    /// <summary>
    /// Subtracts the first instant of the year from that of the next, so leap years yield 366 and
    /// others 365.
    /// </summary>
    public static int GetDaysInYear(int year) {
        DateTime newYear = new DateTime(year, 1, 1);
        DateTime nextNewYear = new DateTime(year + 1, 1, 1);
        return (nextNewYear - newYear).Days;
    }

    public DateTime GetLegitServerNowTime() {
        if (OperationalManager.Instance.isDebug) {
            return DateTime.Now;
        }

        return UnbiasedTime.Instance.Now();
    }

    public int SecondsRemaining(string aSavedTime, int secondsItTakes)
    {
        if(string.IsNullOrEmpty(aSavedTime))
            return 0;

        DateTime now = GetLegitServerNowTime();
        // Convert.ToDateTime parses with the current culture, so text it cannot read throws
        // instead of returning 0.
        DateTime timeSavedLastTime = Convert.ToDateTime(aSavedTime);
        TimeSpan timePassedSinceLastSave = now.Subtract(timeSavedLastTime);

        // Example: saved 30 seconds ago with secondsItTakes 100 gives 70; negative results,
        // meaning the wait is over, are clamped to 0.
        int result = secondsItTakes - (int) timePassedSinceLastSave.TotalSeconds;
        return Mathf.Max(0,result);
    }

    protected override void OnCreation()
    {
    }

    IEnumerator CRCreateUnityWebRequest(float aDelay, AsyncRequest.AsyncRequestResponseHandler aOnSuccess, AsyncRequest.AsyncRequestResponseHandler aOnFail, string aUrl) {
        yield return new WaitForSecondsRealtime(aDelay);
        // The request is disposed when this block ends, so callbacks must read its data before
        // returning; only network errors count as failure, so HTTP error responses reach
        // aOnSuccess.
        using (UnityWebRequest request = UnityWebRequest.Get(aUrl)) {
            yield return request.Send();
            if (request.isNetworkError) {
                aOnFail(request);
            } else {
                aOnSuccess(request);
            }
        }
    }

    IEnumerator CRCreateWWWRequest(float aDelay, AsyncRequest.AsyncRequestResponseHandler aOnSuccess, AsyncRequest.AsyncRequestResponseHandler aOnFail, AsyncRequest.AsyncRequestResponseHandler aOnTimeout,
        AsyncRequest.AsyncRequestResponseHandler aOnProgressChanged, string aUrl, float aTimeout) {
        yield return new WaitForSecondsRealtime(aDelay);
        WWW www = new WWW(aUrl);
        float timeWhenRequestStarted = Time.realtimeSinceStartup;
        while (!www.isDone && Time.realtimeSinceStartup - timeWhenRequestStarted < aTimeout) {
            if (aOnProgressChanged != null) {
                aOnProgressChanged(www);
            }
            yield return null;
        }
        // A request still unfinished after aTimeout real seconds goes to aOnTimeout; a finished
        // one goes to aOnSuccess or aOnFail by whether error is empty.
        if (Time.realtimeSinceStartup - timeWhenRequestStarted < aTimeout) {
            if (string.IsNullOrEmpty(www.error)) {
                aOnSuccess(www);
            } else {
                aOnFail(www);
            }
        } else {
            aOnTimeout(www);
        }
    }

    void SetTime(string aTime, AsyncRequest.AsyncRequestResponseHandler onFail) {
        try {
        } catch (Exception e) {
            GameConsole.LogFormat("Cannot set time {0}\nCannot parse {1}\nretrying...",e.Message,aTime);
            if (onFail != null) {
                onFail(null);
            }
        }
    }

    void TryToGetTime(float aDelay) {
        // Failures and timeouts retry after getLegitTimeRate seconds with no limit, and each
        // attempt gives up after 10 seconds; success passes a null onFail, so a SetTime failure
        // here starts no retry.
        StartCoroutine(CRCreateWWWRequest(aDelay, (aObj) => {
            WWW www = (WWW)aObj;
            string result = www.text;
            GameConsole.Log("gots the time:! " + result);
            SetTime(result, null);
        }, (obj) => {
            WWW www = (WWW)obj;
            GameConsole.Log("OnFailedToGetTime " + www.error);
            TryToGetTime(getLegitTimeRate);
        }, (aObj) => {
            TryToGetTime(getLegitTimeRate);
        }, null, timeUrl, 10));
    }

    void TryToGetTimeUnityWebRequest(float aDelay) {
        // Unlike TryToGetTime, this retries both on a network error and when SetTime reports
        // failure.
        StartCoroutine(CRCreateUnityWebRequest(aDelay, (aObj) => {
            UnityWebRequest webRequest = (UnityWebRequest)aObj;
            SetTime(webRequest.downloadHandler.text, (aObj2) => {
                TryToGetTimeUnityWebRequest(getLegitTimeRate);
            });
        }, (aObj) => {
            TryToGetTimeUnityWebRequest(getLegitTimeRate);
        }, timeUrl));
    }
}
