/*
 * Holds the active user's profile and keeps it in step with Facebook events once Init has
 * subscribed to FacebookManager. When all friends' scores have loaded, it groups friends by the
 * level they last reached so callers can ask which friends stand on a given level, then raises
 * OnFacebookFriendsHasUpdated. Score updates from Facebook are decoded and compared with local
 * progress; if local data is ahead, the higher values are registered again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UserProfileManager : PersistentSelfGeneratingSingleton<UserProfileManager> {

    [SerializeField]
    OpsDebugOptions debugOptions;

    public System.Action OnFacebookFriendsHasUpdated;
    public UserProfile activeUserProfile;
    public List<UserProfile> alternateUserProfiles;
    bool isInit;

    List<FacebookUser>[] friendsLevelProgressionArray;

    /// <summary>
    /// Runs once; later calls return before subscribing, so handlers are never attached twice.
    /// </summary>
    public void Init()
    {
        if (isInit)
            return;

        activeUserProfile = new UserProfile();

        FacebookManager.Instance.OnUserFacebookLogin += UpdateUserFacebookData;
        FacebookManager.Instance.OnFriendDataLoaded += UpdateUserFriendData;
        FacebookManager.Instance.OnFriendScoreLoaded += UpdateFriendScore;

        FacebookManager.Instance.OnScoreChanged += UpdateOwnScore;
        FacebookManager.Instance.OnAllFriendsScoreLoaded += CreateFriendHashTable;

        isInit = true;
    }

    public void RegisterScore(int score, bool locally = false)
    {
        OperationalManager.Log("Registering score: " + score, false, debugOptions);
        activeUserProfile.RegisterScore(score, locally);
    }

    public int GetHighscore()
    {
        OperationalManager.Log("retrieving high score: " + activeUserProfile.GetCurrentHighScore(), false, debugOptions);
        return activeUserProfile.GetCurrentHighScore();
    }

    /// <summary>
    /// Returns null before a successful friend score load, for an index outside the level range,
    /// and for a level no friend has reached.
    /// </summary>
    public List<FacebookUser> GetFriendLevelHash(int levelIdx)
    {
        if (friendsLevelProgressionArray == null)
            return null;

        if (levelIdx >= friendsLevelProgressionArray.Length || levelIdx < 0)
        {
            OperationalManager.Log("Invalid friend hash index!",true, debugOptions);
            return null;
        }

        return friendsLevelProgressionArray[levelIdx];
    }

    int GetNumberOfLevels()
    {
        int result = 0;
        var episodeSet = SingletonMonoPrefab<LevelManager>.Instance.episodes;
        int numEp = episodeSet.Length;
        for (int i = 0; i < numEp; i++)
        {
            result += episodeSet[i].levels.Length;
        }
        return result;
    }

    void CreateFriendHashTable(bool isSuccess)
    {
        if (!isSuccess)
            return;

        // There is one slot per level across all episodes. A slot stays null until a friend is
        // placed in it, and friends whose level index is out of range are skipped.
        friendsLevelProgressionArray = new List<FacebookUser>[GetNumberOfLevels()];

        for (int i = 0; i < activeUserProfile.fb_friends_profiles.Count; i++)
        {
            int friendLevelIndex = activeUserProfile.fb_friends_profiles[i].latestLevelReached;

            if (friendLevelIndex < 0 || friendLevelIndex >= friendsLevelProgressionArray.Length)
                continue;

            if (friendsLevelProgressionArray[friendLevelIndex] == null)
                friendsLevelProgressionArray[friendLevelIndex] = new List<FacebookUser>();

            friendsLevelProgressionArray[friendLevelIndex].Add(activeUserProfile.fb_friends_profiles[i]);
        }

        if (OnFacebookFriendsHasUpdated != null)
            OnFacebookFriendsHasUpdated();
    }

    void UpdateOwnScore(int newScore)
    {
        // The combined score packs three values in decimal digits. Example: 1234567 gives score
        // 123, level 456 and 7 stars.
        activeUserProfile.user_fb_profile.user_score = newScore / 10000;
        activeUserProfile.user_fb_profile.latestLevelReached = (newScore % 10000) / 10;
        activeUserProfile.user_fb_profile.starsLatestLevelReached = newScore % 10;

        // If the local high score is higher, it wins and is registered again rather than only
        // locally.
        if (activeUserProfile.user_fb_profile.user_score < activeUserProfile.GetCurrentHighScore())
        {
            OperationalManager.Log("Syncing scores ...", true, debugOptions);
            activeUserProfile.user_fb_profile.user_score = activeUserProfile.GetCurrentHighScore();
            RegisterScore(activeUserProfile.user_fb_profile.user_score);
            return;
        }

        MissionHandler latestWonLevel = SaveManager.Data.GetLastWonLevel();
        int latestWonLevelNumber = latestWonLevel != null ? latestWonLevel.levelIndex : 0;

        // Likewise, a last won level beyond the reported one replaces it before the score is
        // registered again.
        if (activeUserProfile.user_fb_profile.latestLevelReached < latestWonLevelNumber)
        {
            OperationalManager.Log("Syncing latest level reached ...", true, debugOptions);
            activeUserProfile.user_fb_profile.latestLevelReached = latestWonLevelNumber;
            RegisterScore(activeUserProfile.user_fb_profile.user_score);
            return;
        }

        // Nothing is behind, so the score is only registered locally.
        RegisterScore(activeUserProfile.user_fb_profile.user_score, true);  
    }

    void UpdateFriendScore(string userId, int score)
    {
        activeUserProfile.UpdateFriendScore(userId, score);
    }

    void UpdateUserFacebookData(FacebookUser fb)
    {
        activeUserProfile.SetUserFacebookData(fb);
    }

    void UpdateUserFriendData(FacebookUser fb)
    {
        activeUserProfile.AddFbFriendData(fb);
    }
}
