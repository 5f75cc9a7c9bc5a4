/*
 * On entering the state, writes a random attack index from 0 up to AttackNumber minus one into the
 * "Att" parameter.
 */
using UnityEngine;

public class Animator_State_Attack : StateMachineBehaviour
{
    public int AttackNumber;
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        int i = UnityEngine.Random.Range(0, AttackNumber);
        animator.SetInteger("Att", i);
    }
}
