using System;
using UnityEngine;
using Wizard;

/// <summary>
/// Holds the in-game web view: the screen area it is drawn in and the callback for the page's
/// messages. On PC every page opens in the player's browser instead (UIManager.OpenWebView), so no
/// page is ever loaded here and there is no browser cache of its own to clear.
/// </summary>
public class WebViewManager : MonoBehaviour
{
	private static WebViewManager _instance;

	/// <summary>The screen area of the web view; its collider takes the page's size.</summary>
	public WebViewScreen m_WebViewScreen;

	private Action<string> _callback;

	public static WebViewManager getInstance()
	{
		if (_instance == null)
		{
			GameObject obj = new GameObject("WebViewManager");
			DontDestroyOnLoad(obj);
			_instance = obj.AddComponent<WebViewManager>();
		}
		return _instance;
	}

	private void Awake()
	{
		if (m_WebViewScreen == null)
		{
			GameObject screen = new GameObject("WebViewScreen");
			screen.transform.parent = transform;
			m_WebViewScreen = screen.AddComponent<WebViewScreen>();
			m_WebViewScreen.EditorSetBoxCollieder(screen.GetComponent<BoxCollider>());
		}
	}

	/// <summary>Sets who receives the page's messages; null stops them.</summary>
	public void SetCallback(Action<string> callback)
	{
		_callback = callback;
	}

	/// <summary>Closes the web view and hides its screen area.</summary>
	public void DestroyWebView()
	{
		m_WebViewScreen.gameObject.SetActive(false);
	}

	/// <summary>Clears the web view's cache; pages open in the browser here, so none is kept.</summary>
	public void CacheClear()
	{
	}
}
