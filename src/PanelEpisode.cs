using UnityEngine;
using UnityEngine.UI;

public class PanelEpisode : MonoBehaviour
{
	public Image imageLocked;
	public TMPro.TextMeshProUGUI labelTitle;

	public void Setup(EpisodeInfo ei, Transform aMapPoint)
	{
		transform.localScale = Vector3.one;
		transform.position   = aMapPoint.position;
		
		Destroy(aMapPoint.gameObject);

		int currentEpisodeIndex = ei.transform.GetSiblingIndex();
		if (currentEpisodeIndex > 0)
		{
			EpisodeInfo last      = ei.transform.parent.GetChild(currentEpisodeIndex - 1).GetComponent<EpisodeInfo>();
			var         totalStars = SaveManager.Data.GetTotalStars();
			MissionHandler missionHandler = last.levels[last.levels.Length - 1];
			imageLocked.enabled = (totalStars < last.starsNeededForCompletion || !missionHandler.IsPassed);
		}
		else
		{
			imageLocked.enabled = false;
		}
		
		transform.localEulerAngles = Vector3.zero;
	}
}
