/*
 * While enabled, loops forever: waits 0.9 to 1.6 seconds, then plays one of the Animator states
 * cup_flash_1 to cup_flash_4 at a random speed between 0.5 and 0.8.
 */
using UnityEngine;

using System.Collections;

public class CupAnimationController : MonoBehaviour
{


    Animator cupAnimation;
    private Animator CupAnimation
    {
        get
        {
            if (ReferenceEquals(cupAnimation, null)) cupAnimation = GetComponent<Animator>();
            return cupAnimation;
        }
    }


    void OnEnable()
    {
        StartCoroutine("animateCup");
    }

    void OnDisable()
    {

        StopCoroutine("animateCup");
    }

    IEnumerator animateCup()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(0.9f, 1.6f));
            // Next excludes its upper bound, so clip is 1 to 4.
            int clip = new System.Random().Next(1, 5);
            float speed = Random.Range(0.5f, 0.8f);
            CupAnimation.speed = speed;
            CupAnimation.Play("cup_flash_" + clip);

        }
    }
}
