/*
 * Shows the Facebook friends leaderboard. Activate either offers a login button or, when the
 * player is logged in, fills the list, plays the share-panel animation and requests friend scores.
 * Friend-score loads and score changes both re-run PopulateFriends, which resizes a pool of
 * LeaderboardFbPanel rows to the profile's leaderboard list and fills each row. The manager's
 * events are subscribed only while the component is enabled.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine.UI;
using TMPro;

public class FacebookPanel : MonoBehaviour 
{
	[SerializeField]
	Button												fbLoginButton;

	[SerializeField]
	GameObject											friendPanelPrefab;
	[SerializeField]
	GameObject											holderObj;
	[SerializeField]
	GameObject											loadingIndicator;
	[SerializeField]
	RectTransform										panelScrollViewFriends;
	[SerializeField]
	RectTransform										sharePanel;

	Animator											animator;

	List<LeaderboardFbPanel>							fbLeaderboardPanel = new List<LeaderboardFbPanel>();
	[SerializeField]
	float												friendPanelHeight = 50f;

	void Awake()
	{
		animator = holderObj.GetComponent<Animator>();
	}

	void OnEnable()
	{
		FacebookManager.Instance.OnAllFriendsScoreLoaded += PopulateFriends;
		FacebookManager.Instance.OnScoreChanged += UpdatePanels;
		FacebookManager.Instance.OnSharedToFacebook += OnFacebookShared;
	}

	void OnDisable()
	{
		// Unsubscribes only if the manager still exists, mirroring OnEnable.
		if(FacebookManager.InstanceExists)
		{
			FacebookManager.Instance.OnAllFriendsScoreLoaded -= PopulateFriends;
			FacebookManager.Instance.OnScoreChanged -= UpdatePanels;
			FacebookManager.Instance.OnSharedToFacebook -= OnFacebookShared;
		}
	}

	public void Activate()
	{
		holderObj.SetActive(true);
		loadingIndicator.SetActive(false);
		if(!FacebookManager.Instance.IsLoggedIn())
		{
			fbLoginButton.gameObject.SetActive(true);
		    // Listeners are cleared first so repeated Activate calls do not stack login handlers.
		    // A tap shows the spinner and hides the button until the success or failure callback
		    // runs.
		    fbLoginButton.onClick.RemoveAllListeners();
		    fbLoginButton.onClick.AddListener(delegate
		    {
		        loadingIndicator.SetActive(true);
		        fbLoginButton.gameObject.SetActive(false);
		        FacebookManager.Instance.LogIn(LoginSuccessHandler, ShowFailLogin);
		    });
		}
		else
		{
			// The list is first filled from data already in the profile. GetFriendScores is
			// requested afterwards, and an OnAllFriendsScoreLoaded event re-runs PopulateFriends.
			PopulateFriends();

			ActivateShareButton();

			Anl.Log(Anl.Event.leaderboard,
				Anl.Params.leaderboardName, "facebookLeaderboard",
				Anl.Params.userScore, UserProfileManager.Instance.GetHighscore());

			fbLoginButton.gameObject.SetActive(false);
			FacebookManager.Instance.GetFriendScores();
		}
	}

	public void Deactivate()
	{
		holderObj.SetActive(false);
	}

	public void ShareToFacebook()
	{
		OperationalManager.Log("Sharing to facebook");
		FacebookManager.Instance.ShareToFacebook();
	}

	void LoginSuccessHandler()
	{
		OperationalManager.Log("Login Success! Handle panel on login success");
        loadingIndicator.SetActive(false);
		ActivateShareButton();
	}

	void ActivateShareButton()
	{
		animator.SetTrigger("SharePanelTrigger");
	}

	void OnFacebookShared()
	{
		animator.SetTrigger("SharePanelTriggerAway");
	}

	/// <summary>
	/// The score argument is unused; the whole list is rebuilt.
	/// </summary>
	void UpdatePanels(int userScore)
	{
		PopulateFriends();
	}

	void PopulateFriends(bool loadedOk = true)
	{
		OperationalManager.Log("<color=008080ff>PopulateFronds</color>");
		// A failed load leaves the spinner and the existing rows as they are.
		if(!loadedOk)
		{
			OperationalManager.Log("Populate friends won't work in facebook panel if OnAllFriendsScoreLoaded was called with false", isCritical : true);
			return;
		}
		loadingIndicator.SetActive(false);

		UserProfile activeProfile = UserProfileManager.Instance.activeUserProfile;

		#region delete old userPanels
		// Rows are reconciled with the leaderboard count. When there are too many, every row is
		// destroyed and the pool emptied, and then the shortfall is instantiated. Example: 5 rows
		// and 3 users destroy 5 and create 3, while 2 rows and 3 users keep 2 and create 1.
		if(fbLeaderboardPanel.Count > activeProfile.Leaderboard_fb_users.Count)
		{
			int prevCount = fbLeaderboardPanel.Count;
			for(int i = 0; i < prevCount; i ++)
			{
				GameObject panelToDelete = fbLeaderboardPanel[i].gameObject;
				Destroy(panelToDelete);
			}
			fbLeaderboardPanel.Clear();
		}
		#endregion

		#region instantiate userPanels
		if(fbLeaderboardPanel.Count < activeProfile.Leaderboard_fb_users.Count)
		{
			int prevCount = fbLeaderboardPanel.Count;

			for(int i = 0; i < activeProfile.Leaderboard_fb_users.Count - prevCount; i ++)
			{
				GameObject newPanelObject = Instantiate(friendPanelPrefab) as GameObject;
				LeaderboardFbPanel panel = newPanelObject.GetComponent<LeaderboardFbPanel>();
				// Passing false to SetParent keeps the prefab's local layout under the scroll
				// content.
				panel.transform.SetParent(panelScrollViewFriends, false);
				fbLeaderboardPanel.Add(panel);
			}
		}
		#endregion

		// After reconciliation the pool size equals the user count, so row i shows user i.
		for(int i = 0; i < activeProfile.Leaderboard_fb_users.Count; i ++)
		{
			fbLeaderboardPanel[i].InitPanel(
				activeProfile.Leaderboard_fb_users[i].user_id,
				activeProfile.Leaderboard_fb_users[i].user_name,
				activeProfile.Leaderboard_fb_users[i].user_score.ToString(),
				activeProfile.Leaderboard_fb_users[i].latestLevelReached,
				activeProfile.Leaderboard_fb_users[i].user_profilePic);
		} 
		Vector2 newSizeDelta = panelScrollViewFriends.sizeDelta;
		// Height is friendPanelHeight times the friends-profile count plus one: 4 friends at 50
		// units give 250.
		newSizeDelta.y = friendPanelHeight * (activeProfile.fb_friends_profiles.Count + 1);
		panelScrollViewFriends.sizeDelta = newSizeDelta;

		// Spacing is set to 90 on every populate, replacing the layout group's Inspector value.
		panelScrollViewFriends.GetComponent<VerticalLayoutGroup>().spacing = 90f;
	}

	void ShowFailLogin()
	{
		OperationalManager.Log("Failed to connect to facebook");
		// Hides the spinner and restores the login button so the player can try again.
		loadingIndicator.SetActive(false);
		fbLoginButton.gameObject.SetActive(true);
	}
}
