/*
 * Every 0.2 seconds, sets each listed material's _Blend to the controller's speed progress, and
 * sets it back to zero when the application quits.
 */
using System.Collections;
using UnityEngine;

public class SpeedBlurMaterials : MonoBehaviour
{
    [SerializeField]
    private Controller controller;
    [SerializeField]
    private Material[] mats;
    private float blurAmount;

    /// <summary>
    /// Values set on material assets in the editor persist after play, so zeroing them here leaves
    /// them unblurred.
    /// </summary>
    void OnApplicationQuit()
    {
        blurAmount = 0f;
        for (int i = 0; i < mats.Length; i++)
        {
            mats[i].SetFloat("_Blend", blurAmount);
        }
    }

    void Start()
    {
        blurAmount = 0;
        StartCoroutine("Blur");
    }

    IEnumerator Blur()
    {
        while (true)
        {
            // WaitForSeconds uses scaled time, so these updates pause while Time.timeScale is
            // zero.
            yield return new WaitForSeconds(0.2f);
            blurAmount = controller.SpeedProgress();

            for (int i = 0; i < mats.Length; i++)
            {
                mats[i].SetFloat("_Blend", blurAmount);
            }
        }
    }
}
