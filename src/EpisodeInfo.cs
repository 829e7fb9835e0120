/*
 * Describes one episode: its missions, star threshold, neighbouring episodes, sticker pictures and
 * difficulty factors. Its position among its transform siblings sets its number, its localization
 * keys and which infinite level it owns.
 */
using UnityEngine;

public class EpisodeInfo : MonoBehaviour
{
	public MissionHandler[]		levels;
	public int					starsNeededForCompletion;
	public EpisodeInfo			nextEpisode;
	public EpisodeInfo			previousEpisode;
	public StickerData			stickers;
	public int[]				difficultyFactors = { 12, 8, 3 };

	[System.Serializable]
	public class StickerData
	{
		public StickerPictureInfo[]					pictures;

		[System.Serializable]
		public class StickerPictureInfo
		{
			public SpriteField						picture;
			public StickerCount						stickerCount;
		}

		public enum StickerCount
		{
			Two,
			Three
		}
	}

	public MissionHandler infiniteLevel
	{
		get
		{
			return LevelManager.Instance.infiniteLevels[this.transform.GetSiblingIndex()];
		}
	}

	/// <summary>
	/// Sibling index 0 is episode 1.
	/// </summary>
	public int Number
	{
		get
		{
			return this.transform.GetSiblingIndex() + 1;
		}
	}

	public string StickerPictureTitleLK
    {
        // Pads to two digits, as TitleLK does.
        get { return "EPISODE_TITLE_" + this.infiniteLevel.transform.GetSiblingIndex().ToString("00"); }
    }

	public string TitleLK
    {
        get
        {
            // Indices 0 to 9 get a leading zero, so index 3 gives EPISODE_TITLE_03 and index 12
            // gives EPISODE_TITLE_12.
            if (this.transform.GetSiblingIndex() > 9)
                return "EPISODE_TITLE_" + (this.transform.GetSiblingIndex());
            else
                return "EPISODE_TITLE_0" + (this.transform.GetSiblingIndex());
        }
    }
}
