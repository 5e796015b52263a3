/*
 * Opens a link either through CustomURLHelper or in a UniWebView added to this panel's GameObject.
 * The web view is created on first use and reused afterwards. Closing, from code or from the web
 * view, deactivates the panel.
 */
using UnityEngine;

namespace Handelabra.Sentinels.View
{
    public class UIWebViewPanel : MonoBehaviour
    {
        [System.NonSerialized]
        private UniWebView WebView;

        public void OpenURL(string url)
        {
            if (CustomURLHelper.IsCustomURL(url))
            {
                CustomURLHelper.ActOnURL(url);
            }
            else
            {
                // The panel is activated before the web view is shown.
                gameObject.SetActive(true);

                if(WebView == null)
                {
                    WebView = gameObject.AddComponent<UniWebView>();
                    WebView.SetShowSpinnerWhenLoading(true);
                    WebView.bouncesEnable = true;

                    // At a screen height of 1000 this gives 20 for three edges and 100 for the one
                    // passed third.
                    int inset = (int)(UniWebViewHelper.screenHeight * 0.02f);
                    int topInset = (int)(UniWebViewHelper.screenHeight * 0.10f);
                    WebView.insets = new UniWebViewEdgeInsets(inset, inset, topInset, inset);
                    WebView.OnWebViewShouldClose += WebViewShouldClose;
                }
                WebView.Show();
                WebView.Load(url);
            }
        }

        public void CloseWebView()
        {
            if(WebView != null)
            {
                // A failing Hide is only logged, so the panel is still deactivated below.
                try
                {
                    WebView.Hide();
                }
                catch(System.Exception ex)
                {
                    Debug.LogException(ex);
                }
            }

            gameObject.SetActive(false);
        }

        public bool WebViewShouldClose(UniWebView webView)
        {
            gameObject.SetActive(false);
            // Returning true lets the web view close itself.
            return true;
        }
    }
}
