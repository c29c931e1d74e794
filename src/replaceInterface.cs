/*
 * Once at Start, places this object at the parent camera's left screen edge, halfway up and at its
 * local z depth, then shifts it one unit along the parent's right axis.
 */
using UnityEngine;

public class replaceInterface : MonoBehaviour
{
    Camera parentCam;

    void Start()
    {
        parentCam = transform.parent.GetComponent<Camera>();
        Replace();
    }

    void Replace()
    {
        Vector3 relativePos = parentCam.ScreenToWorldPoint(new Vector3(0, parentCam.pixelHeight / 2f, transform.localPosition.z));
        transform.position = relativePos + transform.parent.right;
    }
}
