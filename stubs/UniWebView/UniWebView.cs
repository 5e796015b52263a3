// Stand-in for the UniWebView plugin (UniWebView, UniWebViewEdgeInsets, UniWebViewHelper). There is no web
// view: Load only keeps the url; nothing is fetched or drawn and no event fires by itself.
#pragma warning disable 0067 // events the client subscribes to that nothing here raises
public class UniWebViewEdgeInsets
{
	public UniWebViewEdgeInsets(int top, int left, int bottom, int right)
	{
	}
}

public static class UniWebViewHelper
{
	public static int screenHeight
	{
		get { return UnityEngine.Screen.height; }
	}
}

public class UniWebView : UnityEngine.MonoBehaviour
{
	public delegate bool WebViewShouldCloseDelegate(UniWebView webView);

	public event WebViewShouldCloseDelegate OnWebViewShouldClose;

	public bool bouncesEnable;
	public UniWebViewEdgeInsets insets;
	public string url;

	public void SetShowSpinnerWhenLoading(bool show)
	{
	}

	public void Load(string url)
	{
		this.url = url;
	}

	public void Show()
	{
	}

	public void Hide()
	{
	}
}
