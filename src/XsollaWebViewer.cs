/*
 * Shows the payment page for an access token in a web view created on each call, and reports
 * completion through XsollaConnector.OnResult. Show ignores calls while a page is open, and the
 * close button appears once a page finishes loading or fails. A page message with status done
 * closes the view and reports the result. A user close first runs an injected script that reads
 * the page's back-to-game link, and reports done only if that link contains it.
 */
using UnityEngine;
using Belbevio;

public class XsollaWebViewer : MonoBehaviour
{
	public UniWebView			webView_;

	public RectTransform		reference_rect_transform_;

	public GameObject 			dialog_;
	public GameObject 			obj_close_button_;

	private string				current_access_token_;

	private bool				is_open_ = false;
	
	public void Show(string _access_token)
	{
		if(is_open_ == true)
			return;
		
		is_open_ = true;
		
		current_access_token_ = _access_token;

		dialog_.SetActive(true);
		obj_close_button_.SetActive(false);
		
		// 결제창 로딩
		string url = string.Empty;
		if(XsollaConnector.Instance.isSandBoxMode())
		{
			// The host is chosen from the connector's sandbox flag at the moment of the call.
			url="https://sandbox-secure.xsolla.com/paystation2/?access_token="+_access_token;
		}
		else
		{
			url="https://secure.xsolla.com/paystation2/?access_token="+_access_token;
		}
		
		GameObject obj = new GameObject("UniWebView");
		webView_ = obj.AddComponent<UniWebView>();
		
		webView_.ReferenceRectTransform = reference_rect_transform_;
		webView_.Load(url, false);
		webView_.Show();

		webView_.OnPageFinished += (UniWebView view, int statusCode, string _new_url) =>
		{
			// Registering http makes matching links arrive as OnMessageReceived messages, where
			// the status argument is checked.
			webView_.AddUrlScheme("http");

			obj_close_button_.SetActive(true);
			
			// Injected after every load, so CloseWebView can call it whichever page is shown.
			webView_.AddJavaScript("function DK_BktotheGame(){return document.getElementsByClassName(\"btn status-btn btn-row btn-secondary\")[0].href;}", (payload) =>
			{
				if(payload.resultCode.Equals("0"))
				{
					print("Adding JavaScript Finished without error.");
				}
			});
		};
		
		webView_.OnPageStarted += WebView__OnPageStarted;
		webView_.OnPageErrorReceived += WebView__OnPageErrorReceived;
		
		webView_.OnShouldClose += (view) =>
		{
			CloseWebView(false);
			// Returning true lets the close proceed; CloseWebView tears down the view after its
			// script check.
			return true;
		};
		
		// Assign a simple listener to message received event.
		webView_.OnMessageReceived += (view, message) => {
			if (message.Args.ContainsKey("status") && message.Args["status"] == "done")
			{
				CloseWebView(true);
				XsollaConnector.Instance.OnResult(current_access_token_, "done", string.Empty, string.Empty);
			}
		};
		
		UniWebViewLogger.Instance.LogLevel = UniWebViewLogger.Level.Verbose;
	}

	private void WebView__OnPageErrorReceived(UniWebView webView, int errorCode, string errorMessage)
	{
		obj_close_button_.SetActive(true);
	}
	
	private void WebView__OnPageStarted(UniWebView webView, string url)
	{
	}

	/// <summary>
	/// Both paths destroy the view, reset is_open_ and hide the dialog. The non-completed path
	/// waits for the script result first, so Show stays blocked until then.
	/// </summary>
	public void CloseWebView(bool _completed = false)
	{
		if (!_completed)
		{
			webView_.EvaluateJavaScript("DK_BktotheGame();", (payload) =>
			{
				if (payload.resultCode.Equals("0"))
				{
					print("DKNOW: " + payload.data);

					if (payload.data.Contains("done"))
					{
						XsollaConnector.Instance.OnResult(current_access_token_, "done", string.Empty, string.Empty);
					}
				}

				Destroy(webView_.gameObject);

				// set to false
				is_open_ = false;

				webView_ = null;
				
				dialog_.SetActive(false);
			});
		}
		else
		{
			Destroy(webView_.gameObject);

			// set to false
			is_open_ = false;

			webView_ = null;
				
			dialog_.SetActive(false);
		}
	}
}
