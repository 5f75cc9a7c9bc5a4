/*
 * Sharing helpers. Photo shares a file from streaming assets, and Screenshot captures the screen
 * as a JPG in the Android pictures folder and shares it with a fixed caption through
 * Dreams.GameServices.
 */
using System.Collections;
using UnityEngine;

public static class Share
{
    public static void Photo(string photoName, string description)
    {
        Dreams.GameServices.ShareFromStreamingAssets(photoName, description);
    }

    public static void Screenshot()
    {
        // Runs on GameManager because a static class cannot start coroutines itself.
        Singleton<GameManager>.Instance.StartCoroutine(AndroidScreenshot());
    }

    public static IEnumerator AndroidScreenshot()
    {
        
        // ReadPixels has to wait until the frame has finished rendering, or it reads an incomplete
        // buffer.
        yield return new WaitForEndOfFrame();
        Texture2D texture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        texture.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);
        texture.Apply();
        yield return 0;
        var photoFile = System.IO.Path.Combine(AndroidHelpers.GlobalPicturesPath, "نجات قلعه.jpg");
        System.IO.File.WriteAllBytes(photoFile, texture.EncodeToJPG());
        // The texture is destroyed once encoded so it does not stay in memory.
        Object.Destroy(texture);
        Dreams.GameServices.SharePhoto(photoFile, "نجات قلعه رو نصب کن و بازی کن! خیلی حال میده!");
    }
}
