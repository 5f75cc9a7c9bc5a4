/*
 * Plays the shoot animation and switches on one bullet object. PickBullet returns the
 * highest-index inactive bullet, or index 0 when every bullet is already active.
 */
using UnityEngine;

public class ArashCutScene : MonoBehaviour
{

    public Animator ArashAnimator;
    public GameObject[] Bullets;

    public void Attack()
    {
        ArashAnimator.SetTrigger("Shoot");
        Bullets[PickBullet()].SetActive(true);
    }

    private int PickBullet()
    {
        int result = 0;
        for (int i = 0; i < Bullets.Length; i++)
        {
            if (Bullets[i].activeSelf)
                continue;
            result = i;
        }
        return result;
    }

}
