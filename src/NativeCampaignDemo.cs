/*
 * Shows and hides a native campaign at the named location through the PSDK manager.
 */
using UnityEngine;
using TabTale.Plugins.Ads;
using TabTale.Plugins.PSDK;
using TabTale;
using UnityEngine.UI;

public class NativeCampaignDemo : MonoBehaviour {

	private RectTransform _nativeCampaignRt;
	public string locationName = "coverPage";
	void Start () {

        _nativeCampaignRt = GameObject.Find("NativeCampaignImage").GetComponent<RectTransform>();

    }

    public void OnClickShow()
    {
        // This depends on Start having already found the "NativeCampaignImage" RectTransform,
        // which sets where the campaign is placed.
        PSDKMgr.Instance.GetNativeCampaign().ShowLocation(locationName, _nativeCampaignRt,Camera.main);
    }

    public void OnClickHide()
    {
        PSDKMgr.Instance.GetNativeCampaign().HideLocation(locationName);
    }
}
