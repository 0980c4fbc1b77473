/*
 * Fills one score-list row from a SongResult: assigning SongResult writes its title and author
 * into the child Title and Author Text components, then shows or hides the child Background image
 * according to the result's ShowBackground flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class MySongtRowController : MonoBehaviour 
{
    private SongResult songResult;
    private bool showBackground = true;

    private string SongTitle
    {
        set
        {
            transform.Find("Title").GetComponent<Text>().text = value;
        }
    }

    private string SongAuthor
    {
        set
        {
            transform.Find("Author").GetComponent<Text>().text = value;
        }
    }

    private Image backgroundImage
    {
        get{ return transform.Find("Background").GetComponent<Image>(); }
    }

    public SongResult SongResult
    {
        get
        {
            return songResult;
        }
        set
        {
            songResult = value;
            // Every assignment refreshes the row at once, and the children are looked up by name
            // on each write, so Title, Author and Background must exist under this object.
            assingSongResult();
        }
    }
    
    private void SetBaackground()
    {
        if(showBackground)
        {
            backgroundImage.gameObject.SetActive(true);
        }
        else
        {
            backgroundImage.gameObject.SetActive(false);
        }
    }
    
    private void assingSongResult()
    {
        SongTitle = SongResult.SongTitle;
        SongAuthor = SongResult.SongAuthor;
        showBackground = SongResult.ShowBackground;
        SetBaackground();
    }
}
