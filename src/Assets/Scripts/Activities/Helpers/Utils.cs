/*
 * Renders a camera once and copies the frame into a Texture2D. The render texture and the
 * Texture2D are both created lazily in static fields and reused on every call. Each call
 * overwrites the pixels of the same Texture2D returned by the previous call, so callers that need
 * an earlier frame must copy it first.
 */
using UnityEngine;
using UnityEngine.UI;

public static class Utils
{
    private static RenderTexture rTextureForCamera = null;


    private static RenderTexture RTextureForCamera
    {
        get
        {
            if (rTextureForCamera == null)
            {
                // The size is taken from the screen at first use only. A later resolution change
                // keeps the old size.
                rTextureForCamera = new RenderTexture(Screen.width, Screen.height, 24);
            }

            return rTextureForCamera;
        }
    }

    private static Texture2D screenTexture;

    private static Texture2D ScreenTexture
    {
        get
        {
            if (screenTexture == null)
            {
                screenTexture = new Texture2D(Screen.width, Screen.height);
            }

            return screenTexture;
        }
    }

    public static Texture2D GetRenderedTexture(Camera sourceCam)
    {
        
        sourceCam.targetTexture = RTextureForCamera;
        sourceCam.Render();

        RenderTexture.active = RTextureForCamera;
        ScreenTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        ScreenTexture.Apply();

        // Associate back buffer with the camera
        sourceCam.targetTexture = null;
        RenderTexture.active = null;
        // Release frees the GPU memory but keeps the object, so the next call can reuse it.
        RTextureForCamera.Release();


        return ScreenTexture;
    }
}
