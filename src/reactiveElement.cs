/*
 * Fires hide or show triggers on every Animator on this object and its children whenever the
 * genericChillDetector's isHidden flag changes. Because wasHidden starts true, an element that is
 * visible on the first frame sends show at once, while one that is hidden at start sends nothing.
 */
using UnityEngine;

public class reactiveElement : MonoBehaviour
{
    Animator[] anim;
    genericChillDetector chillDetector;
    bool wasHidden = true;
    void Start()
    {
        anim = GetComponentsInChildren<Animator>();
        chillDetector = GetComponent<genericChillDetector>();
    }

    void Update()
    {
        if (!wasHidden)
        {
            if (chillDetector.isHidden)
            {
                wasHidden = true;
                foreach (Animator a in anim)
                {
                    a.SetTrigger("hide");
                }
            }
        }
        else if (!chillDetector.isHidden)
        {
            wasHidden = false;
            foreach (Animator a in anim)
            {
                a.SetTrigger("show");
            }
        }
    }
}
