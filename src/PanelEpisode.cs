/*
 * Places an episode panel on its map point and shows a lock image when the previous episode is not
 * complete. The order of siblings under the shared parent decides which episode counts as
 * previous.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelEpisode : MonoBehaviour
{
	public Image imageLocked;
	public TMPro.TextMeshProUGUI labelTitle;

	public void Setup(EpisodeInfo episode, Transform aMapPoint)
	{
		transform.localScale = Vector3.one;
		transform.position   = aMapPoint.position;
		
		// The map point serves only for its position and is destroyed once that is copied.
		Destroy(aMapPoint.gameObject);

		int currentEpisodeIndex = episode.transform.GetSiblingIndex();
		if (currentEpisodeIndex > 0)
		{
			EpisodeInfo previousEpisode = episode.transform.parent.GetChild(currentEpisodeIndex - 1).GetComponent<EpisodeInfo>();
			var         totalStars = SaveManager.Data.GetTotalStars();
			MissionHandler previousEpisodeLastLevel = previousEpisode.levels[previousEpisode.levels.Length - 1];
			// Locked if total stars fall short of the previous episode's requirement or its last
			// level is unpassed; e.g. 40 stars against a requirement of 45 locks it even when that
			// level is passed.
			imageLocked.enabled = (totalStars < previousEpisode.starsNeededForCompletion || !previousEpisodeLastLevel.IsPassed);
		}
		else
		{
			imageLocked.enabled = false;
		}
		
		transform.localEulerAngles = Vector3.zero;
	}
}
