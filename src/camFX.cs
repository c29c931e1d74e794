/*
 * Redraws every rendered camera frame through mat's shader before display.
 */
using UnityEngine;

public class camFX : MonoBehaviour
{
    public Material mat;

    void OnRenderImage(RenderTexture src, RenderTexture dest) {
        Graphics.Blit(src, dest, mat);
    }
}
