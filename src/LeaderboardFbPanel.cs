/*
 * One friend row in the Facebook leaderboard. InitPanel fills the name, score, level and avatar
 * and highlights the row of the signed-in user.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using TMPro;

public class LeaderboardFbPanel : MonoBehaviour 
{
	[SerializeField]
	Image													bgImg;
	[SerializeField]
	Image													userImage;
	[SerializeField]
	TextMeshProUGUI 										userName;
	[SerializeField]
	TextMeshProUGUI											userLevel;
	[SerializeField]
	TextMeshProUGUI											userScore;

	int userScoreInt;

	public int GetScoreForThisPanel()
	{
		return userScoreInt;
	}

	/// <summary>
	/// The background resets to white on each call, so a reused row loses an old highlight.
	/// int.Parse throws on a non-numeric score string. The avatar sprite spans the whole texture,
	/// pivoted at its centre, at 100 pixels per unit.
	/// </summary>
	public void InitPanel(string fbUserId, string fbUserName, string fbUserScore, int latestLevelReached, Texture2D profilePic)
	{
		userName.text = fbUserName;
		bgImg.color = new Color(1f, 1f, 1f);
		if(fbUserId == UserProfileManager.Instance.activeUserProfile.user_fb_profile.user_id)
		{
			bgImg.color = new Color(0.655f, 0.875f, 0.918f);
		}

		userScore.text = fbUserScore;
		userScoreInt = int.Parse(fbUserScore);
		userLevel.text = String.Format(Loc.Get("FB_LEVEL_PLACEHOLDER"), latestLevelReached.ToString());
		
		Rect profilePicRect = new Rect(0, 0, profilePic.width, profilePic.height);
		Sprite profilePicSprite = Sprite.Create(profilePic, profilePicRect, new Vector2(0.5f, 0.5f), 100);
		userImage.sprite = profilePicSprite;
	}

	public void SendGiftToThisGuy()
	{

	}

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
}
