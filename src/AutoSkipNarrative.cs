/*
 * Counts down from 5 to 1 in the text box, one number per second, and then invokes the skip
 * button's click event; pressing Escape invokes it at once.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AutoSkipNarrative : MonoBehaviour
{
    public TextMeshProUGUI textBox;
    public Button skipButton;
    int count = 5;

    private void OnEnable()
    {
        StartCoroutine("Count");
    }

    IEnumerator Count()
    {
        for (int i = 0; i < count; i++)
        {
            textBox.text = (count - i).ToString();
            // WaitForSecondsRealtime ignores Time.timeScale, so the countdown keeps running while
            // game time is paused.
            yield return new WaitForSecondsRealtime(1);
        }
        skipButton.onClick.Invoke();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            skipButton.onClick.Invoke();
        }
    }
}
