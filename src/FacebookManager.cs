/*
 * Holds social-login state, events and data types for Facebook users and app requests, but most
 * entry points do nothing here. Login reports failure straight away through the caller's failure
 * callback. The working path is profile pictures: GetFacebookPictures starts one GetUserProfilePic
 * coroutine per id and gathers each result, texture or null, into one shared dictionary. That
 * dictionary goes to the caller once every id has answered. Pending app requests can be read back
 * from an in-memory cache list.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Plain data record for one user; latestLevelReached and starsLatestLevelReached carry game
/// progress next to the profile fields.
/// </summary>
public class FacebookUser
{
    public string user_id;
    public string user_name;
    public Texture2D user_profilePic;
    public int user_score;
    //Extending stuff:
    public int latestLevelReached;
    public int starsLatestLevelReached;

}

public class FacebookAppRequest
{
    public string app_request_id;
    public string from;
    public string request_data;
}

public class FacebookManager : PersistentSelfGeneratingSingleton<FacebookManager>
{
    /// <summary>
    /// Passed to every OperationalManager.Log call in this class, so these messages follow this
    /// component's log mode and color.
    /// </summary>
    [SerializeField]
    private OpsDebugOptions debugOptions;

    public Action<FacebookUser> OnUserFacebookLogin;
    public Action OnSharedToFacebook;
    public Action<FacebookUser> OnFriendDataLoaded;  
    public Action<string, int> OnFriendScoreLoaded; 
    public Action<bool> OnAllFriendsScoreLoaded;
    public Action<int> OnScoreChanged;
    public Action OnFacebookDataLoaded;

    private bool isEssentialDataLoaded;
    private bool isAgeRestricted = false;
    private bool isSharing;
    private bool isLeaderboardDataDownloaded = false;

    private int currentScore;

    [SerializeField]
    private bool showFriendsOnLevelPins;

    [SerializeField]
    private bool showFriendsInPanelLevel = true;

	public bool isDisabled;

    public void Init()
    {

    }

    public bool IsAgeRestricted { get { return isAgeRestricted; } }
	public bool ShowFriendsOnLevelPins { get { return showFriendsOnLevelPins; } }
	public bool ShowFriendsInPanelLevel { get { return showFriendsInPanelLevel; } }

    public void LoginWithPublishPermission()
    {

    }

    /// <summary>
    /// Logs that the feature is off, then invokes onFailed if one is given; onSuccess is never
    /// called.
    /// </summary>
    public void LogIn (Action onSuccess, Action onFailed) 
    {
        OperationalManager.Log ("FB_ON directive is disabled", false, debugOptions);
        if (onFailed != null) 
        {
            onFailed();
        }
    }

    public void Logout ()
    {

    }

    public bool IsLoggedIn () 
    {
        return false;
    }

    public void PostLeaderboardScore (int value, int highestLvlReached, int stars)
    {

    }
		
    public void GetFriendScores ()
    {
        
    }

    public void SendAppRequest (string data, int maxRecipients, Action<System.Collections.Generic.IEnumerable<string>> onSuccess = null, Action onFailed = null)
    {
        
    }

    public void GetPendingAppRequests (bool getCachedRequests = false, Action<List<FacebookAppRequest>> onSuccess = null, Action onFailure = null)
    {
        // Only the cached path answers: onSuccess receives the cachedRequestList object itself,
        // not a copy, so changes made by the receiver change the cache.
        if (getCachedRequests)
        {
            if (onSuccess != null)
                onSuccess (cachedRequestList);
            return;
        }
    }

    public void ConsumeRequest (string requestId, Action onSuccess, Action onFailure)
    {
        
    }

    public void ShareToFacebook ()
    {
        
    }

    public void GetFacebookPictures (List<string> ids, Action<Dictionary<string, Texture2D>> onPicsDownloaded, float timeOut = 3f)
    {
        // Stops every coroutine on this component, so an earlier batch still downloading never
        // reaches its callback; only the newest batch reports.
        StopAllCoroutines ();
        // Shared by all three callbacks of every coroutine in this batch; its count serves as the
        // completion counter.
        var retDict = new Dictionary<string, Texture2D>();

        // An empty id list starts no download, so onPicsDownloaded is never called.
        for (int i = 0; i < ids.Count; i++)
        {
            // Copied into a local so each lambda captures its own id rather than the shared loop
            // index.
            string id = ids[i];
            StartCoroutine (
                GetUserProfilePic (id, 
                    (tex) => {
                        // Example: with three ids, two textures and one failure give three
                        // entries, one of them null, and the callback fires on whichever arrives
                        // third. Ids must be distinct, because Dictionary.Add throws on a key
                        // already present.
                        retDict.Add(id, tex);
                        if (retDict.Count >= ids.Count)
                        {
                            if (onPicsDownloaded != null)
                                onPicsDownloaded(retDict);
                        } 
                    }, 
                    () => {
                        // Failures store null so the id still counts toward completion.
                        retDict.Add(id, null);
                        if (retDict.Count >= ids.Count)
                        {
                            if (onPicsDownloaded != null)
                                onPicsDownloaded(retDict);
                        } 
                    }, 
                    () => {
                        // Time-outs also store null, so the caller sees the id without a picture.
                        retDict.Add(id, null);
                        if (retDict.Count >= ids.Count)
                        {
                            if (onPicsDownloaded != null)
                                onPicsDownloaded(retDict);
                        } 
                    }, 
                    timeout: timeOut));
        }
    }

    //===================================================================================
    #region data collection methods

    private void OnLoginSuccess ()
    {
        // On login success, two analytics events are logged before publish permission is
        // requested.
        Anl.Log (Anl.Event.socialConnect,
            Anl.Params.socialPlatform, "FACEBOOK"
        );
        Anl.Log (Anl.Event.facebook, 
            Anl.Params.facebookStatus, "LoggedIn"
        );
        LoginWithPublishPermission ();
    }

    private void OnLoginPublishPermissions ()
    {
        // Sharing happens after permission only while a share is pending.
        if (isSharing)
        {
            Share ();
        }
    }

    private void Share () 
    { 
        
    }

    private void GetUserData ()
    {
        
    }

    private void GetUserScore ()
    {
        
    }

    private void GetFriends ()
    {
        
    }

    private void GetAppLink ()
    {
        
    }

    /// <summary>
    /// Downloads one square profile picture for the id and reports through exactly one of the three
    /// callbacks.
    /// </summary>
    private System.Collections.IEnumerator GetUserProfilePic (string id, Action<Texture2D> onTextureDownloaded = null, Action onFail = null, Action onTimeOut = null, float timeout = 3)
    {
        var apiCall = "https://graph.facebook.com/" + id + "/picture?type=square";
        var profilePicCall = new WWW (apiCall);
        // realtimeSinceStartup ignores timeScale, so slowing or pausing the game does not change
        // the measured duration.
        float timeWhenRequestStarted = Time.realtimeSinceStartup;
        yield return profilePicCall;
        // The duration is measured only after the request finishes, so the download is never cut
        // short. Example: with a timeout of 3 and a download taking 4.2 s, onTimeOut runs and the
        // texture is discarded.
        float requestDuration = Time.realtimeSinceStartup - timeWhenRequestStarted;

            if (requestDuration < timeout)
            {
                if (string.IsNullOrEmpty(profilePicCall.error))
                {
                    // Each read of texture makes a new texture, so it is read once.
                    Texture2D picture = profilePicCall.texture;
                    // A request without an error can still give no texture; that case is reported
                    // as a failure.
                    if (picture == null)
                    {
                        OperationalManager.Log("Downloaded picture failed: ", false, debugOptions);
                        if (onFail != null)
                            onFail();
                    }
                    else
                    {
                        OperationalManager.Log("Downloaded picture sucksesfully: " + picture, false, debugOptions);
                        if (onTextureDownloaded != null)
                            onTextureDownloaded(picture);
                    }
                }
                else
                {
                    OperationalManager.Log("Downloaded picture failed: " + profilePicCall.error, false, debugOptions);
                    if (onFail != null)
                        onFail();
                }
            }
            else
            {
                OperationalManager.Log("Downloaded picture failed: ", false, debugOptions);
                if (onTimeOut != null)
                    onTimeOut();
            }
    }

    private void NukeAllRequests()
    {
        // Flagged critical so the message survives Critical log mode.
        OperationalManager.Log("nuking all requests ... only works in editor!", isCritical: true, options: debugOptions); 
    }
    #endregion

    /// <summary>
    /// Returned by GetPendingAppRequests when getCachedRequests is true; it starts empty.
    /// </summary>
    private List<FacebookAppRequest> cachedRequestList = new List<FacebookAppRequest>();

    private void OnApplicationPause (bool pause)
    {
    }

    private void Update ()
    {
    }
}
