/*
 * Plays a tutorial video for the current character and removes itself when closed, announcing both
 * through EventHub.
 */
using UnityEngine;

public class VideoTutorial : MonoBehaviour {

    [SerializeField] MediaPlayerCtrl videoControl;
    public GameObject videoImage;

    void OnEnable()
    {
        videoImage.transform.localEulerAngles = new Vector3(0f, 0f, 180f);
    }
	
	public void PlayVideo (string videoPath) {

		EventHub.OnVideoTutorialOpened.Invoke();
		
		// The path is appended directly to the character's enum name, with no separator.
		string videoPathWithCharName = SingletonMono<Controller>.Instance.currentCharacter.ToString() + videoPath;
        
        videoControl.m_strFileName = videoPathWithCharName;
		videoControl.Load(videoPathWithCharName);
	}

	public void RemoveVideoTutorial () {
        
		EventHub.OnVideoTutorialClosed.Invoke();
		videoControl.UnLoad();
		Destroy(this.gameObject);
	}
}
