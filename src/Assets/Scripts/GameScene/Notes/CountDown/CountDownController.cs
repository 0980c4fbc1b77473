/*
 * Shows a countdown on a child text label before a song starts. Init shows the background with a
 * waiting message, and StartCountDown counts from 5 down to 0 one second apart, then starts the
 * song through GameController and hides this object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CountDownController : MonoBehaviour
{
    private Text text;
    private Text Text
    {
        get
        {
            if (text == null)
            {
                text = transform.FindChild("Background/Canvas/Value").GetComponent<Text>();
            }
            return text;
        }
    }

    private int counterValue
    {
        set
        {
            Text.text = value.ToString();
        }
    }

    public void StartCountDown()
    {
        StartCoroutine(countdown());
    }

    public void Init()
    {
        transform.FindChild("Background").gameObject.SetActive(true);
        Text.text = "Waiting for opponent...";
    }

    public void CheckAndHide()
    {
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
    }

    private IEnumerator countdown()
    {
        // Six values are shown, so the song starts about six seconds after StartCountDown.
        for (int i = 5; i >= 0; i--)
        {
            counterValue = i;
            yield return new WaitForSeconds(1);
        }
        FindObjectOfType<GameController>().StartSong();
        gameObject.SetActive(false);
    }
}
