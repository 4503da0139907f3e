/*
 * Loops forever on the Animation component: idle for 5 s, attack_release for 3 s, then back to
 * idle.
 */
using UnityEngine;
using System.Collections;

public class testAnimation : MonoBehaviour {

    IEnumerator Start()
    {
        while (true)
        {
		
            animation.Play("idle");
            yield return new WaitForSeconds(5);
		
            animation.Play("attack_release");
            yield return new WaitForSeconds(3);
            animation.Play("idle");
        }


    }
}
