/*
 * Reports the end of the chapter-start animation: endAnimation logs and raises OnComplete, while
 * awake disables the attached Animator.
 */
using CalbeTia;
using UnityEngine;
using UnityEngine.UI;

public class ChapterStartScript : MonoBehaviour
{

    public event System.Action OnComplete;
    public void awake()
    {
        Animator anim = GetComponent<Animator>();
        anim.enabled = false;

    }
    public void endAnimation()
    {
        Debug.Log("end chapterStartAnimation");
        this.OnComplete();
    }
}
