/*
 * Plays the enemy attack sound every time the animator enters this state.
 */
using UnityEngine;

public class Animator_State_EnemySound : StateMachineBehaviour
{

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
         Singleton<SoundManager>.Instance.PlayEnemyAttack();
	}
}
