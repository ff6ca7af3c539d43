/*
 * Forwards attack calls to the linked ZombieAi and plays a footstep sound only when a sound player
 * is assigned.
 */
using UnityEngine;

public class AttackCheck: MonoBehaviour {

    public ZombieAi zai;
    public RandomSoundPlayer rsp;

    public void Attack() {
        zai.Attack();
    }

    public void PlayFootSteps()
    {
        if (rsp != null)
        {
            rsp.PlaySound();
        }
    }
}
