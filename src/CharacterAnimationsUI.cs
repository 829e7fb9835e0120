/*
 * After HappyEnded is called, waits delayUntilVictoryRestart seconds of scaled game time and then
 * plays the "HappyRestart" state on this object's Animator.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CharacterAnimationsUI : MonoBehaviour
{
    public float delayUntilVictoryRestart;
    Animator animator;

    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
    }

    void HappyEnded()
    {
        // HappyEnded is private and has no caller here, so it must be reached by name, for example
        // from an animation event.
        StartCoroutine(HappyRestart());
    }

    IEnumerator HappyRestart()
    {
        yield return new WaitForSeconds(delayUntilVictoryRestart);
        animator.Play("HappyRestart");
    }
}
