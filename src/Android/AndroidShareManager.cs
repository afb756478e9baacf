/*
 * Shares a screenshot through an Android ACTION_SEND intent. The bytes are written to one fixed
 * PNG in persistent data. An intent is built through JNI wrappers with the subject, the title, a
 * store-link text and a file URI for that PNG, and it is started from Unity's current activity.
 */
using System.IO;
using UnityEngine;

namespace Assets.Scripts.Android
{
    public class AndroidShareManager : MonoBehaviour
    {
        public static void ShareImage(byte[] imageBytes, string subject, string title, string message)
        {
            // Each share replaces the last one's file, so screenshots do not pile up.
            string imagePath = Application.persistentDataPath + "/RainbowStack.png";

            // Save the screenshot as PNG file
            if (File.Exists(imagePath))
                File.Delete(imagePath);

            File.WriteAllBytes(imagePath, imageBytes);
            
            var intentClass = new AndroidJavaClass("android.content.Intent");
            var intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            intentObject.Call<AndroidJavaObject>("setType", "image/*");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TITLE"), title);
            // The text is always the store page link built from Application.identifier. The
            // message argument does not reach the intent.
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), $"Try it out -> https://play.google.com/store/apps/details?id={Application.identifier}");
            
            var uriClass = new AndroidJavaClass("android.net.Uri");

            // Create URI object from screenshot
            var fileObject = new AndroidJavaObject("java.io.File", imagePath);
            var uriObject = uriClass.CallStatic<AndroidJavaObject>("fromFile", fileObject);
            bool fileExists = fileObject.Call<bool>("exists");
            Debug.Log("File exist : " + fileExists);

            // The image is attached only if the Java side sees the file. Otherwise the intent goes
            // out with the text fields alone.
            if (fileExists)
            {
                intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);
            }


            var unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            var unityActivity = unityClass.GetStatic<AndroidJavaObject>("currentActivity");
            // Launches the intent from the Unity player's activity, so Android picks or asks for
            // the receiving app.
            unityActivity.Call("startActivity", intentObject);
        }
    }
}
