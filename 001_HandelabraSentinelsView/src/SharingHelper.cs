using UnityEngine;
using Handelabra.Sentinels.Engine.Model;

namespace Handelabra.Sentinels.View
{
    /// <summary>
    /// Screenshot capture and sharing through the Android native sharing plugin.
    /// </summary>
    public class SharingHelper
    {
        /// <summary>
        /// Renders the camera into a screen-sized texture; the caller owns the returned Texture2D
        /// and must destroy it.
        /// </summary>
        public static Texture2D TakeScreenshot( Camera cam )
        {
            Debug.Log( "TakeScreenshot" );
            // This stores the camera's current clear flags
            CameraClearFlags oldFlags = cam.clearFlags;

            // This sets the camera to clear the background with a black background by default
            cam.clearFlags = CameraClearFlags.SolidColor;

            // This creates the render texture (which is like a canvas, or container to hold the pixel information
            var renderTexture = new RenderTexture( Screen.width, Screen.height, 24 );

            // This sets the camera's targetTexture to the created rexture, allowing the render to go into that texture instead of
            // the default frame buffer
            cam.targetTexture = renderTexture;

            // This creates the texture2D that we will put the pixels from the render texture into
            var captureTexture = new Texture2D( Screen.width, Screen.height, TextureFormat.RGB24, false );

            // This renders the camera's view
            cam.Render();

            // This makes the given render texture the active one, so that when we call ReadPixels, it reads from the render texture
            // instead of the camera's backbuffer
            RenderTexture.active = renderTexture;

            // This reads the render texture into the texture we created
            captureTexture.ReadPixels( new Rect( 0, 0, Screen.width, Screen.height ), 0, 0 );

            // This resets the camera's targetTexture to null because otherwise we don't see the camera in the scene
            cam.targetTexture = null;

            // This resets the currently active RenderTexture acording to what we know it must have been before setting it to our
            // renderTexture. Not doing this could cause some very weird issues down the road
            RenderTexture.active = null;

            // This destroys the no longer needed renderTexture
            Object.Destroy( renderTexture );

            // This sets the camera's clear flags back to its original value
            cam.clearFlags = oldFlags;

            // This returns the texture we filled in earlier
            return captureTexture;
        }

        /// <summary>
        /// Always returns true, since the Android call reports no result back.
        /// </summary>
        public static bool ShareImage( Texture2D image, string text )
        {
            bool result = true;
            ShareImageAndroid( image: image, text: text );
            return result;
        }

        private static void ShareImageAndroid( Texture2D image, string text )
        {
            byte[] imageBytes = image.EncodeToPNG();
            string base64String = System.Convert.ToBase64String( imageBytes );
            CallSharingFunction( "StartShareIntentMedia", "Share Screenshot", text, "Screenshot from Sentinels of the Multiverse", base64String, string.Empty );
        }

        /// <summary>
        /// Does nothing off Android; the Java call runs on the UI thread and exceptions are only
        /// logged.
        /// </summary>
        private static void CallSharingFunction( string methodName, params object[] args )
        {
            if( Application.platform != RuntimePlatform.Android )
            {
                return;
            }

            try
            {
                // Call JAVA function in createData with transfered object
                AndroidJavaClass unityClass = new AndroidJavaClass( "com.unity3d.player.UnityPlayer" );
                AndroidJavaObject unityActivity = unityClass.GetStatic<AndroidJavaObject>( "currentActivity" );

                AndroidJavaClass socialClass = new AndroidJavaClass( "com.androidnative.features.social.common.SocialGate" );
                unityActivity.Call( "runOnUiThread", new AndroidJavaRunnable( () =>
                {
                    // Call any Java function from this class:
                    socialClass.CallStatic( methodName, args );
                } ) );

            }
            catch( System.Exception ex )
            {
                Debug.LogWarning( ex.Message );
            }
        }
    }
}
