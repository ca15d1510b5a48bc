/*
 * Shows the text image for the current language, then endAnimation notifies OnComplete and
 * destroys its own GameObject.
 */
using UnityEngine;

public class ChapterEndScript : MonoBehaviour
{

    public event System.Action OnComplete;

    public int languageNumber;
    public GameObject[] textsImage;

    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < textsImage.Length; i++)
        {
            // languageNumber is one-based: 2 shows only textsImage[1], and 0 or a value past the
            // array hides every image.
            if (i == languageNumber - 1)
            {
                textsImage[i].SetActive(true);
            }
            else 
            {
                textsImage[i].SetActive(false);
            }
           
        }
    }

    public void endAnimation()
    {
        Debug.Log("end chapterEndAnimation");
        this.OnComplete();
        Destroy(this.gameObject);
    }
}
