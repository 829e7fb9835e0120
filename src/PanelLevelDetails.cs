/*
 * Shows profile pictures of up to three friends who earned three stars on their latest reached
 * level, taken from the list returned for a level index. All images are hidden first, so a
 * disabled feature or a null list leaves the panel empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PanelLevelDetails : MonoBehaviour
{
	[SerializeField] private List<Image> friendTextures;
	
	private List<FacebookUser> friendsToShow;

	public void InitSprites(List<FacebookUser> friends)
	{
		foreach (var image in friendTextures)
		{
			image.gameObject.SetActive(false);
		}

		if (!FacebookManager.Instance.ShowFriendsInPanelLevel)
		{
			return;
		}

		if (friends == null)
			return;

		OperationalManager.Log("We have friends!");
		friendsToShow = new List<FacebookUser>();

		for (int i = 0; i < friends.Count; i++)
		{
			if (friends[i].starsLatestLevelReached == 3)
			{
				friendsToShow.Add(friends[i]);
			}

			// Stops once three friends are found, the number of images filled below.
			if (friendsToShow.Count >= 3)
			{
				break;
			}
		}

		for (int i = 0; i < friendsToShow.Count; i++)
		{
			friendTextures[i].gameObject.SetActive(true);

			Rect  rect     = new Rect(0f, 0f, friendsToShow[i].user_profilePic.width, friendsToShow[i].user_profilePic.height);
			// Builds a sprite from the whole profile texture with a centred pivot and 100 pixels
			// per unit.
			Sprite userSprite = Sprite.Create(friendsToShow[i].user_profilePic, rect, new Vector2(0.5f, 0.5f), 100);

			friendTextures[i].sprite = userSprite;

			if (i >= 2)
			{
				break;
			}
		}
	}

	public void ListFriendsProgress(int lvlIndex)
	{
		InitSprites(UserProfileManager.Instance.GetFriendLevelHash(lvlIndex));
	}
}
