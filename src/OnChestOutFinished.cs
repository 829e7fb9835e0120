/*
 * Animator state hook that raises the chest's begin-out event a short delay after the state starts
 * and its finished-out event when the state ends, both on the animator's AnimatorChestEvents
 * component.
 */
using UnityEngine;

public class OnChestOutFinished : StateMachineBehaviour
{
    [SerializeField]
    private float delayOnEnter = 0.1f;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Timer.CreateAndStartTimer(delayOnEnter, () =>
        {
            animator.GetComponent<AnimatorChestEvents>().onBeginOut.Invoke();
        }, true);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.GetComponent<AnimatorChestEvents>().onFinishedOut.Invoke();
    }
}
