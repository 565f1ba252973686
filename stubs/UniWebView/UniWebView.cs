// Stand-in for UniWebView 3: the web view component (headless: it keeps the URL it loaded and shows nothing).
using System;
using UnityEngine;

/// <summary>
/// A load of a <c>uniwebview://</c> URL raises OnMessageReceived at once with its path and arguments, as a link of the
/// page would, and leaves the page as it was. Any other load keeps the URL and raises OnPageFinished(200) on the next frame.
/// </summary>
public class UniWebView : MonoBehaviour
{
    public delegate void MessageReceivedDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate void PageFinishedDelegate(UniWebView webView, int statusCode, string url);
    public delegate bool ShouldCloseDelegate(UniWebView webView);

    public event MessageReceivedDelegate OnMessageReceived;
    public event PageFinishedDelegate OnPageFinished;
    public event ShouldCloseDelegate OnShouldClose;

    const string MessageScheme = "uniwebview://";
    string pendingFinish;
    bool showSpinnerWhileLoading;
    string spinnerText;

    public Color BackgroundColor { get; set; } = Color.white;
    public Rect Frame { get; set; }
    public RectTransform ReferenceRectTransform { get; set; }

    /// <summary>The URL of the page the view last loaded (for tests); null before any load.</summary>
    public string Url { get; private set; }

    public void Load(string url, bool skipEncoding = false, string readAccessURL = null)
    {
        if (url != null && url.StartsWith(MessageScheme, StringComparison.OrdinalIgnoreCase))
        {
            var message = new UniWebViewMessage(url);
            try
            {
                OnMessageReceived?.Invoke(this, message);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return;
        }
        Url = url;
        pendingFinish = url;
    }

    public void SetShowSpinnerWhileLoading(bool flag) { showSpinnerWhileLoading = flag; }
    public void SetSpinnerText(string text) { spinnerText = text; }

    /// <summary>
    /// For tests: the user asks to close the view (the back key). The view asks OnShouldClose and, when every handler
    /// answers true (or none is set), its GameObject is destroyed. Returns whether the view closes.
    /// </summary>
    public bool RequestClose()
    {
        bool close = true;
        var handlers = OnShouldClose;
        if (handlers != null)
            foreach (ShouldCloseDelegate h in handlers.GetInvocationList())
            {
                try
                {
                    if (!h(this)) close = false;
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    close = false;
                }
            }
        if (close) Destroy(gameObject);
        return close;
    }

    void Update()
    {
        if (pendingFinish == null) return;
        var url = pendingFinish;
        pendingFinish = null;
        OnPageFinished?.Invoke(this, 200, url);
    }
}
