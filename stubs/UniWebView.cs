// Stand-in for UniWebView (an in-game browser, not rebuilt): it keeps the URL and reports the page as loaded on a
// later frame, or as failed when a test sets pageError. The page answers as unpaid unless a test sets scriptResult,
// and sends a message only when a test calls ReceiveMessage; PressBack is the device's back button.
using UnityEngine;

public class UniWebViewMessage
{
	public Dictionary<string, string> Args = new Dictionary<string, string>();
}

public class UniWebViewNativeResultPayload
{
	public string resultCode;
	public string data;
}

public class UniWebViewLogger
{
	public enum Level { Verbose }

	public static readonly UniWebViewLogger Instance = new UniWebViewLogger();
	public Level LogLevel;
}

public class UniWebView : MonoBehaviour
{
	public RectTransform ReferenceRectTransform;
	public string Url { get; private set; }
	public string scriptResult = string.Empty;
	public string pageError;

	public event Action<UniWebView, string> OnPageStarted;
	public event Action<UniWebView, int, string> OnPageFinished;
	public event Action<UniWebView, int, string> OnPageErrorReceived;
	public event Func<UniWebView, bool> OnShouldClose;
	public event Action<UniWebView, UniWebViewMessage> OnMessageReceived;

	bool loading_;

	public void Load(string url, bool skipEncoding = false)
	{
		Url = url;
		loading_ = true;
	}

	public void Show() { }

	public void AddUrlScheme(string scheme) { }

	public void AddJavaScript(string jsString, Action<UniWebViewNativeResultPayload> completionHandler)
	{
		completionHandler(new UniWebViewNativeResultPayload { resultCode = "0", data = string.Empty });
	}

	public void EvaluateJavaScript(string jsString, Action<UniWebViewNativeResultPayload> completionHandler)
	{
		completionHandler(new UniWebViewNativeResultPayload { resultCode = "0", data = scriptResult });
	}

	public void ReceiveMessage(UniWebViewMessage message) { OnMessageReceived?.Invoke(this, message); }

	public void PressBack() { OnShouldClose?.Invoke(this); }

	void Update()
	{
		if (!loading_)
			return;
		loading_ = false;
		OnPageStarted?.Invoke(this, Url);
		if (pageError == null)
			OnPageFinished?.Invoke(this, 200, Url);
		else
			OnPageErrorReceived?.Invoke(this, -1, pageError);
	}
}
