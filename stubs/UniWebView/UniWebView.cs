// Stand-in for the UniWebView plugin (UniWebView, UniWebViewEdgeInsets, UniWebViewHelper). There is no web
// view: Load, Show and Hide only keep the state; nothing is fetched or drawn and no event fires by itself.
#pragma warning disable 0067 // events the client subscribes to that nothing here raises
public class UniWebViewEdgeInsets
{
	public int top, left, bottom, right;

	public UniWebViewEdgeInsets(int top, int left, int bottom, int right)
	{
		this.top = top;
		this.left = left;
		this.bottom = bottom;
		this.right = right;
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
	public bool IsShowing { get; private set; }
	public bool ShowSpinnerWhenLoading { get; private set; }

	public void SetShowSpinnerWhenLoading(bool show)
	{
		ShowSpinnerWhenLoading = show;
	}

	public void Load(string url)
	{
		this.url = url;
	}

	public void Show()
	{
		IsShowing = true;
	}

	public void Hide()
	{
		IsShowing = false;
	}
}
