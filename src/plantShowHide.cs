/*
 * Grows and shrinks a plant's child meshes in response to the isHidden flag of a
 * genericChillDetector on the same object. Start collects the children, and ini records their
 * scales two physics steps later. Update ignores the flag until then, and afterwards starts shrink
 * or grow on each change. Children scale one after another along gcurve with a small stagger. A
 * hide that arrives during an animation is deferred: grow finishes and then chains into shrink.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class plantShowHide : MonoBehaviour
{
    public AnimationCurve gcurve;
    public float timeGrowth = 1.7f;

    /// <summary>
    /// Starts false, so a plant that is hidden at start shrinks as soon as ini is done.
    /// </summary>
    private bool wasHidden;
    private List<Transform> children = new List<Transform>();
    private List<Vector3> iniScales = new List<Vector3>();

    private genericChillDetector chillDetector;

    private bool doneIni;
    private bool coroutineInProgress;

    // Use this for initialization
    void Start()
    {
        chillDetector = GetComponent<genericChillDetector>();

        for (int a = 0; a < transform.childCount; a++)
        {
            children.Add(transform.GetChild(a));
        }

        StartCoroutine("ini");
    }

    // Update is called once per frame
    void Update()
    {
        if (doneIni)
        {
            if (!wasHidden)
            {
                if (chillDetector.isHidden)
                {
                    wasHidden = true;
                    // While grow or shrink runs, only wasHidden is set; grow reads it at its end
                    // and starts shrink.
                    if (!coroutineInProgress)
                    {
                        StopAllCoroutines();
                        StartCoroutine("shrink");
                    }
                }
            }
            else if (!chillDetector.isHidden)
            {
                wasHidden = false;
                // Showing interrupts any running coroutine, including a shrink, and restarts every
                // child from the start of the curve.
                StopAllCoroutines();
                StartCoroutine("grow");
            }
        }
    }

    IEnumerator ini()
    {
        yield return new WaitForFixedUpdate();
        for (int a = 0; a < children.Count; a++)
        {
            iniScales.Add(children[a].localScale);
        }
        yield return new WaitForFixedUpdate();

        doneIni = true;
    }

    IEnumerator grow()
    {
        coroutineInProgress = true;
        yield return null;
        float temp = Time.time;
        for (int a = 0; a < children.Count; a++)
        {
            children[a].GetComponent<MeshRenderer>().enabled = true;
        }
        // Each child starts 0.15 s after the previous one, and the loop runs 0.15 × count +
        // timeGrowth seconds. With 3 children and timeGrowth 1.7, that is 0.45 + 1.7 = 2.15 s.
        while (Time.time - (temp + 0.15f * children.Count) < timeGrowth)
        {
            for (int a = 0; a < children.Count; a++)
            {
                children[a].localScale = iniScales[a] * gcurve.Evaluate(Mathf.Clamp01((Time.time - (temp + 0.15f * a)) / timeGrowth));
            }
            yield return null;
        }
        for (int a = 0; a < children.Count; a++)
        {
            children[a].localScale = iniScales[a];
        }
        if (wasHidden)
        {
            StartCoroutine("shrink");
        }
        else
        {
            coroutineInProgress = false;
        }
    }

    IEnumerator shrink()
    {
        coroutineInProgress = true;
        yield return null;
        float temp = Time.time;
        // Uses a 0.05 s stagger and scales by 1 − curve, so a curve ending at 1 brings each child
        // to zero before the final step forces zero scale and hides the renderers.
        while (Time.time - (temp + 0.05f * children.Count) < timeGrowth)
        {
            for (int a = 0; a < children.Count; a++)
            {
                children[a].localScale = iniScales[a] * (1 - gcurve.Evaluate(Mathf.Clamp01((Time.time - (temp + 0.05f * a)) / timeGrowth)));
            }
            yield return null;
        }
        for (int a = 0; a < children.Count; a++)
        {
            children[a].localScale = Vector3.zero;
            children[a].GetComponent<MeshRenderer>().enabled = false;
        }
        coroutineInProgress = false;
    }
}
