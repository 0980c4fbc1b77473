/*
 * On enable, gives each child Animation a random start offset and plays it, so that copies of the
 * same circle clip run out of step.
 */
using UnityEngine;

public class CirclesAnimationController : MonoBehaviour
{
    Animation[] animations { get { return GetComponentsInChildren<Animation>(); } }
	

    void OnEnable()
    {
        startAnimations();
    }

    void startAnimations()
    {
        float randomStart;
        foreach (Animation animation in animations)
        {
            // Both bounds are ints, so the int overload picks a whole number from 0 to 9.
            randomStart = Random.Range(0, 10);
            // ToString yields the object name followed by the type, so the first word is the
            // GameObject's name.
            string animationName=animation.ToString().Split(' ')[0];
            switch (animationName)
            {
                case "circle":  
                    animation["circle_animation"].time = randomStart;
                    animation.Play();
                    break;
                case "circles":
                    animation["circles_animation"].time = randomStart;
                    animation.Play();
                    break;
                default: break;


            }
        }
    }
}
