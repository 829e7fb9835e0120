/*
 * A debug panel that steps Constants.ConstantsResource.testSpeed by incrementAmount and shows the
 * value. A toggle mirrors useTestSpeed. OnEnable loads both values into the UI before any edits.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

public class SpeedTester : MonoBehaviour {

	public TextMeshProUGUI text;

    public float incrementAmount = 0.25f;

    private float value;

    public Toggle useTestSpeedToggle;

    private UnityAction<bool> onToggle;

    void OnEnable() {

        value = Constants.ConstantsResource.testSpeed;

        // Set before the listener is added, so loading the value does not write it back.
        useTestSpeedToggle.isOn = Constants.ConstantsResource.useTestSpeed;

        text.text = value.ToString();

        // The delegate is stored so OnDisable can remove the same instance; a new lambda there
        // would not match.
        onToggle = (bool isOn) => ToggleValueChanged(useTestSpeedToggle);
        useTestSpeedToggle.onValueChanged.AddListener(onToggle);
    }

    void OnDisable() {
        useTestSpeedToggle.onValueChanged.RemoveListener(onToggle);
    }

    public void AddAmount() {
        value += incrementAmount;
        text.text = value.ToString();

        Constants.ConstantsResource.testSpeed = value;
    }

    public void SubstractAmount () {
        value -= incrementAmount;
        text.text = value.ToString();

        Constants.ConstantsResource.testSpeed = value;
    }

    void ToggleValueChanged (Toggle toggle) {
        Constants.ConstantsResource.useTestSpeed = toggle.isOn; 
    }
}
