using System.Collections;
using TMPro;
using UnityEngine;

#if UNITY_ASSERTIONS
using UnityEngine.Assertions;
#endif

public class LoadingScroll : MonoBehaviour
{
	[SerializeField] private string mainTextKey;
	[SerializeField] private TextMeshProUGUI text;
    [SerializeField] private string[] texts;
    
    private int counter;
    
    [SerializeField] private float waitBetweenTexts = 1;

    private void OnEnable()
    {
        StartCoroutine(ScrollTexts());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    private IEnumerator ScrollTexts()
    {
        counter = 0;

        while (true)
        {
            text.text = Loc.Get(mainTextKey) + texts[counter % texts.Length];
            
            yield return new WaitForSeconds(waitBetweenTexts);

            counter++;

            if (counter == texts.Length)
            {
                counter = 0;
            }
        }
    }
}
