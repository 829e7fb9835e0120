using UnityEngine;
using System.Collections.Generic;

public class FacebookFriendsLevel : MonoBehaviour
{
	[SerializeField]
	List<Renderer>						friendTextures;

	/// <summary>
	/// Inits the sprites of the Level Pin
	/// </summary>
	/// <param name="friends">Friends who played this level</param>
	public void InitSprites(List<FacebookUser> friends)
	{
		// All slots are hidden first, so a disabled feature or a null list leaves the pin empty.
		foreach(Renderer r in friendTextures)
		{
			r.gameObject.SetActive(false);
		}

		if(!FacebookManager.Instance.ShowFriendsOnLevelPins)
		{
			return;
		}

		if(friends == null)
		{
			return;
		}

		for (int i = 0; i < friends.Count; i ++)
		{
		    friendTextures[i].gameObject.SetActive(true);
		    MaterialPropertyBlock block = new MaterialPropertyBlock();
		    block.SetTexture("_MainTex", friends[i].user_profilePic);
		    friendTextures[i].SetPropertyBlock(block);
		    // Stops after the third friend (index 2); friendTextures needs at least three
		    // renderers.
		    if (i >= 2)
		        break;
		}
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
