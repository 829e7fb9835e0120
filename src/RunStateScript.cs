using UnityEngine;

/// <summary>
/// On boss missions, once GameFinished is set, fades to Cheer when NoSkid is set and to
/// CompleteMission otherwise.
/// </summary>
public class RunStateScript : StateMachineBehaviour
{

    // OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Once the fade has begun it is left to run, since a new CrossFade would restart it.
        if (animator.GetBool("GameFinished") && PersistentData.IsCurrentLevelBossMission && !animator.IsInTransition(layerIndex))
        {

            if(animator.GetBool("NoSkid"))
            {
                animator.CrossFade("Cheer", 0.5f);

            }
            else
            {
                animator.CrossFade("CompleteMission", 0.5f);

            }

        }
    }
}
