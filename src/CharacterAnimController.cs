/*
 * Sets the animator's NoSkid bool to true on entering any state tagged NoSkidState and to false on
 * leaving it, so other states can read whether such a state is active.
 */
using UnityEngine;

public class CharacterAnimController : StateMachineBehaviour
{
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (stateInfo.IsTag("NoSkidState"))
        {
            animator.SetBool("NoSkid", true);
        }
    }

    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (stateInfo.IsTag("NoSkidState"))
        {
            animator.SetBool("NoSkid", false);

        }
    }
}
