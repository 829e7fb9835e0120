/*
 * Deactivates this object when the assigned video raises OnEnd. It listens only while enabled, so
 * deactivating also unsubscribes.
 */
using UnityEngine;

public class VideoControl : MonoBehaviour {
	public MediaPlayerCtrl srcVideo;

	void OnEnable () {
		srcVideo.OnEnd += HandleEndVideo;
	}

	void OnDisable () {
		srcVideo.OnEnd -= HandleEndVideo;
	}
	
	void HandleEndVideo() {
		
		gameObject.SetActive(false);
	}
}
