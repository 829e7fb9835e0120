using UnityEngine;

public class MobileQualitySettings : SingletonMono<MobileQualitySettings> {

	private bool isLowEndDevice;

	private Resolution deviceResolution;

	private float aspectRatio;

	/// <summary>
	/// The object survives scene loads, so these settings apply once per app run.
	/// </summary>
	void Awake () {

		DontDestroyOnLoad(transform.gameObject);
		
		CheckAndroid();
		CheckiOS();

		CheckResolution();
	}

	private void CheckiOS() {
		
	}

	private void CheckAndroid() {

    }

    /// <summary>
    /// Both checks use the height before any SetResolution call.
    /// </summary>
    private void CheckResolution () {

		//low resolution is a marker for low end device
		if (Screen.height < 1900) {
			// A texture limit of 1 drops the top mipmap, so textures load at half width and
			// height.
			SetLowEndSettings();
		}

        //if the screen is taller than 1920, scale the resolution down to a height of 1920 keeping the aspect ratio
        if (Screen.height > 1920) {

            deviceResolution = Screen.currentResolution;
            aspectRatio = deviceResolution.height / deviceResolution.width;

            // Keeps the aspect ratio at a height of 1920. Example: 1440x2560 becomes 1080x1920.
            Screen.SetResolution((1920 * deviceResolution.width) / deviceResolution.height, 1920, true);
        }

    }

    private void SetLowEndSettings () {
        isLowEndDevice = true;
        QualitySettings.masterTextureLimit = 1;
    }

    protected override void OnCreation() {
        
    }
}
