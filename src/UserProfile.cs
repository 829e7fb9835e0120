/*
 * Keeps the player's high score, Facebook friend profiles, a score-sorted leaderboard and pending
 * app requests grouped by sender. High scores are read from and written to SaveManager data, and
 * scores and requests go through FacebookManager. Every change to the leaderboard re-sorts it by
 * user_score, highest first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UserProfile
{
	public List<FacebookUser> Leaderboard_fb_users
	{
		get
		{
			return this.leaderboard_fb_users;
		}
	}

	/// <summary>
	/// Keeps the larger of the passed score and the saved best. Unless locally is true, it posts
	/// the stored best, not the passed score, together with the last won level's index and stars,
	/// and only when a won level exists.
	/// </summary>
	public void RegisterScore(int score, bool locally = false)
	{
		this.currentHighscore = SaveManager.Data.highestScoreReached;
		if (score > this.currentHighscore)
		{
			this.currentHighscore = score;
			SaveManager.Data.highestScoreReached = score;
			SaveManager.Instance.SaveLocally();
		}
		if (locally)
		{
			return;
		}
		MissionHandler lastWonLevel = SaveManager.Data.GetLastWonLevel();
		if (lastWonLevel != null)
		{
			int levelIndex = lastWonLevel.levelIndex;
			int starsForLevel = SaveManager.Data.GetStarsForLevel(lastWonLevel);
			PersistentSelfGeneratingSingleton<FacebookManager>.Instance.PostLeaderboardScore(this.currentHighscore, levelIndex, starsForLevel);
		}
	}

	public int GetCurrentHighScore()
	{
		this.currentHighscore = SaveManager.Data.highestScoreReached;
		return this.currentHighscore;
	}

	/// <summary>
	/// A friend goes into both lists; calling twice adds the same user twice.
	/// </summary>
	public void AddFbFriendData(FacebookUser fbUser)
	{
		this.fb_friends_profiles.Add(fbUser);
		this.leaderboard_fb_users.Add(fbUser);
		this.SortLeaderboard(true);
	}

	public void SetUserFacebookData(FacebookUser fbUser)
	{
		this.user_fb_profile = fbUser;
		this.leaderboard_fb_users.Add(fbUser);
		this.SortLeaderboard(true);
	}

	/// <summary>
	/// Unpacks a packed score: 1234567 gives user_score 123, level 456 and 7 stars. Only the first
	/// friend with a matching id is updated.
	/// </summary>
	public void UpdateFriendScore(string userId, int score)
	{
		foreach (FacebookUser facebookUser in this.fb_friends_profiles)
		{
			if (facebookUser.user_id == userId)
			{
				facebookUser.user_score = score / 10000;
				facebookUser.latestLevelReached = score % 10000 / 10;
				facebookUser.starsLatestLevelReached = score % 10;
				break;
			}
		}
		this.SortLeaderboard(true);
	}

	/// <summary>
	/// Rebuilds the dictionary in the callback; each friend gets a list, empty when none of their
	/// requests match. The closing log runs right after the request call, whether or not the
	/// callback has run yet.
	/// </summary>
	public void UpdateRequestData(bool getCached = true)
	{
		PersistentSelfGeneratingSingleton<FacebookManager>.Instance.GetPendingAppRequests(getCached, delegate(List<FacebookAppRequest> reqList)
		{
			this.requestFromFriends.Clear();
			if (reqList.Count <= 0)
			{
				return;
			}
			foreach (FacebookUser facebookUser in this.fb_friends_profiles)
			{
				this.requestFromFriends.Add(facebookUser, new List<FacebookAppRequest>());
				for (int i = 0; i < reqList.Count; i++)
				{
					try
					{
						if (reqList[i].from == facebookUser.user_id)
						{
							this.requestFromFriends[facebookUser].Add(reqList[i]);
						}
					}
					catch (Exception ex)
					{
						OperationalManager.Log("exception splitting request: " + ex.Message, false, null);
					}
				}
			}
		}, delegate
		{
			OperationalManager.Log("Could not update the userProfile pendingRequests list.", false, null);
		});
		OperationalManager.Log("Dict: " + this.requestFromFriends, false, null);
	}

	/// <summary>
	/// Searches friends only, so the player's own profile is never returned; null when no id
	/// matches.
	/// </summary>
	public FacebookUser GetFbProfileFor(string fbID)
	{
		foreach (FacebookUser facebookUser in this.fb_friends_profiles)
		{
			if (facebookUser.user_id == fbID)
			{
				return facebookUser;
			}
		}
		return null;
	}

	/// <summary>
	/// The descending branch swaps the comparer arguments, so scores 5 and 9 end up ordered 9, 5.
	/// </summary>
	private void SortLeaderboard(bool descending = true)
	{
		if (this.leaderboard_fb_users.Count <= 1)
		{
			return;
		}
		if (descending)
		{
			this.leaderboard_fb_users.Sort(delegate(FacebookUser fbUser2, FacebookUser fbUser1)
			{
				return fbUser1.user_score.CompareTo(fbUser2.user_score);
			});
			return;
		}
		this.leaderboard_fb_users.Sort(delegate(FacebookUser fbUser1, FacebookUser fbUser2)
		{
			return fbUser1.user_score.CompareTo(fbUser2.user_score);
		});
	}

	public FacebookUser user_fb_profile = new FacebookUser();

	public List<FacebookUser> fb_friends_profiles = new List<FacebookUser>();

	private int currentHighscore;

	public string userName;

	public bool isFacebookLinked;

	private OpsDebugOptions debugOptions = new OpsDebugOptions
	{
		logColor = new Color(0.776f, 0.435f, 0.168f),
		logMode = LogModeType.Verbose
	};

	private List<FacebookUser> leaderboard_fb_users = new List<FacebookUser>();

	private Dictionary<FacebookUser, List<FacebookAppRequest>> requestFromFriends = new Dictionary<FacebookUser, List<FacebookAppRequest>>();
}
