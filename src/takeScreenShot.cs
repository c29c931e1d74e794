/*
 * On F2, except on the web player platforms, saves a screenshot to the desktop with the UI hidden.
 * screenGrab hides the surrender particle renderer and the listed UI particles and moves uiElmt up
 * 10 units. It waits a frame so the hidden state is drawn, captures, waits again, then undoes each
 * change.
 */
using UnityEngine;
using System.Collections;

public class takeScreenShot : MonoBehaviour
{

    ParticleSystemRenderer toHide;

    public Transform uiElmt;

    public ParticleSystemRenderer[] particleUIs;

    // Use this for initialization
    void Start()
    {

        toHide = GameObject.Find("surrenderPrtkl").GetComponent<ParticleSystemRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F2))
        {
            if (Application.platform != RuntimePlatform.OSXWebPlayer && Application.platform != RuntimePlatform.WindowsWebPlayer)
            {
                StartCoroutine("screenGrab");
            }
        }
    }

    IEnumerator screenGrab()
    {
        toHide.enabled = false;

        uiElmt.Translate(Vector3.up * 10.0f);
        foreach (ParticleSystemRenderer part in particleUIs)
        {
            part.enabled = false;
        }

        yield return null;

        // The name carries a timestamp to the second, so each capture gets its own file; the final
        // 1 keeps native resolution.
        Application.CaptureScreenshot(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop) + @"\orchids_" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".png", 1);
        Debug.Log(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop));

        yield return null;

        foreach (ParticleSystemRenderer part in particleUIs)
        {
            part.enabled = true;
        }

        toHide.enabled = true;

        uiElmt.Translate(-Vector3.up * 10.0f);
    }



}
