/*
 * Each time its animator state machine is entered, stores a random integer from 0 to 99 in the
 * "Random" parameter.
 */
using UnityEngine;

public class CharaBehaviour : StateMachineBehaviour
{
    //Idle用のハッシュ
    int hashRandom = Animator.StringToHash("Random");

    public override void OnStateMachineEnter(Animator animator, int stateMachinePathHash)
    {
        //アニメーションの取得
        animator.SetInteger(hashRandom, Random.Range(0, 100));
    }
}
