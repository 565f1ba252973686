/*
 * Builds web-view windows from the UniWebViewObject prefab under Resources. Each creating
 * LoadNetUrl overload instantiates the prefab and places the view, either by a Rect frame or by a
 * RectTransform. It then adds any non-null message, page-finished and should-close callbacks,
 * clears the background and loads the URL. Two of these overloads also show a loading spinner with
 * caller-supplied text. The GameObject overload loads a new address into a view that already
 * exists, and Close tears one down. Any exception after instantiation is swallowed, so callers get
 * the object back even if setup stopped partway.
 */
using UnityEngine;

public class WebViewController : MonoBehaviour
{
    //加载网络地址
    public static GameObject LoadNetUrl(string Url, Rect Insets, 
        UniWebView.MessageReceivedDelegate ReceivedMessage, 
        UniWebView.PageFinishedDelegate LoadComplete,
        UniWebView.ShouldCloseDelegate WebViewShouldClose)
    {
        // Every call makes a fresh object. The caller holds it and passes it to Close when done.
        GameObject WebViewObject = Instantiate(Resources.Load("UniWebViewObject")) as GameObject;
        // An exception from here on is swallowed, leaving the view partly set up but still
        // returned.
        try
        {
        WebViewObject.GetComponent<UniWebView>().Frame = Insets;

        // Null callbacks are skipped, so callers pass null for events they do not need.
        if (ReceivedMessage != null)
        {
            WebViewObject.GetComponent<UniWebView>().OnMessageReceived += ReceivedMessage;
        }
        if (LoadComplete != null)
        {
            WebViewObject.GetComponent<UniWebView>().OnPageFinished += LoadComplete;
        }
        if (WebViewShouldClose != null)
        {
            WebViewObject.GetComponent<UniWebView>().OnShouldClose += WebViewShouldClose;
        }
        WebViewObject.GetComponent<UniWebView>().BackgroundColor = Color.clear;
        WebViewObject.transform.position = new Vector3(0, 0, 0);
        if (Url.Contains("http"))
        {
            WebViewObject.GetComponent<UniWebView>().Load(Url.Replace(" ", "%20"));
        }
        else
        {
            WebViewObject.GetComponent<UniWebView>().Load("file://" + Url.Replace(" ", "%20"));
        }
        }
        catch
        {
        }
        return WebViewObject;
    }


    //加载网络地址
    public static GameObject LoadNetUrl(string Url, RectTransform Insets,
    UniWebView.MessageReceivedDelegate ReceivedMessage,
    UniWebView.PageFinishedDelegate LoadComplete,
    UniWebView.ShouldCloseDelegate WebViewShouldClose)
    {
        GameObject WebViewObject = Instantiate(Resources.Load("UniWebViewObject")) as GameObject;
        try
        {
        // When Insets is null, no reference is set and placement is left unchanged.
        if (Insets != null)
        {
            // Unlike the Rect overloads, placement here comes from a UI element instead of a Frame
            // rect.
            WebViewObject.GetComponent<UniWebView>().ReferenceRectTransform = Insets;
        }

        if (ReceivedMessage != null)
        {
            WebViewObject.GetComponent<UniWebView>().OnMessageReceived += ReceivedMessage;
        }
        if (LoadComplete != null)
        {
            WebViewObject.GetComponent<UniWebView>().OnPageFinished += LoadComplete;
        }
        if (WebViewShouldClose != null)
        {
            WebViewObject.GetComponent<UniWebView>().OnShouldClose += WebViewShouldClose;
        }
        WebViewObject.GetComponent<UniWebView>().BackgroundColor = Color.clear;
        WebViewObject.transform.position = new Vector3(0, 0, 0);
        if (Url.Contains("http"))
        {
            WebViewObject.GetComponent<UniWebView>().Load(Url.Replace(" ", "%20"));
        }
        else
        {
            WebViewObject.GetComponent<UniWebView>().Load("file://" + Url.Replace(" ", "%20"));
        }
        }
        catch
        {
        }
        return WebViewObject;
    }
    /// <summary>
    /// Reuses an existing view, which must carry a UniWebView. Neither the object nor Url is
    /// checked for null, and with no try block, errors reach the caller.
    /// </summary>
    public static void LoadNetUrl(GameObject webview, string Url)
    {
        if (Url.Contains("http"))
        {
            webview.GetComponent<UniWebView>().Load(Url.Replace(" ", "%20"));
        }
        else
        {
            webview.GetComponent<UniWebView>().Load("file://" + Url.Replace(" ", "%20"));
        }

    }
    /// <summary>
    /// Works like the first Rect overload, plus a spinner with the given label while pages load.
    /// </summary>
    public static GameObject LoadNetUrl(string Url, Rect Insets, string SpinnerLabelText, 
        UniWebView.MessageReceivedDelegate ReceivedMessage, 
        UniWebView.PageFinishedDelegate LoadComplete,
        UniWebView.ShouldCloseDelegate WebViewShouldClose)
    {
        GameObject WebViewObject = Instantiate(Resources.Load("UniWebViewObject")) as GameObject;
        try
        {
        WebViewObject.GetComponent<UniWebView>().Frame = Insets;

        if (ReceivedMessage != null)
        {
            WebViewObject.GetComponent<UniWebView>().OnMessageReceived += ReceivedMessage;
        }
        if (LoadComplete != null)
        {
            WebViewObject.GetComponent<UniWebView>().OnPageFinished += LoadComplete;
        }
        if (WebViewShouldClose != null)
        {
            WebViewObject.GetComponent<UniWebView>().OnShouldClose += WebViewShouldClose;
        }
        // The spinner settings come before Load, so they are in place for the first page.
        WebViewObject.GetComponent<UniWebView>().SetSpinnerText(SpinnerLabelText);
        WebViewObject.GetComponent<UniWebView>().SetShowSpinnerWhileLoading(true);
        WebViewObject.GetComponent<UniWebView>().BackgroundColor = Color.clear;
        WebViewObject.transform.position = new Vector3(0, 0, 0);
        if (Url.Contains("http"))
        {
            WebViewObject.GetComponent<UniWebView>().Load(Url.Replace(" ", "%20"));
        }
        else
        {
            WebViewObject.GetComponent<UniWebView>().Load("file://" + Url.Replace(" ", "%20"));
        }
        }
        catch
        {
        }
        return WebViewObject;
    }

    /// <summary>
    /// The RectTransform counterpart with the spinner; a null Insets again leaves placement
    /// untouched.
    /// </summary>
    public static GameObject LoadNetUrl(string Url, RectTransform Insets, string SpinnerLabelText,
    UniWebView.MessageReceivedDelegate ReceivedMessage,
    UniWebView.PageFinishedDelegate LoadComplete,
    UniWebView.ShouldCloseDelegate WebViewShouldClose)
    {
        GameObject WebViewObject = Instantiate(Resources.Load("UniWebViewObject")) as GameObject;
        try
        {
        if (Insets != null)
        {
            WebViewObject.GetComponent<UniWebView>().ReferenceRectTransform = Insets;
        }

        if (ReceivedMessage != null)
        {
            WebViewObject.GetComponent<UniWebView>().OnMessageReceived += ReceivedMessage;
        }
        if (LoadComplete != null)
        {
            WebViewObject.GetComponent<UniWebView>().OnPageFinished += LoadComplete;
        }
        if (WebViewShouldClose != null)
        {
            WebViewObject.GetComponent<UniWebView>().OnShouldClose += WebViewShouldClose;
        }
        WebViewObject.GetComponent<UniWebView>().SetSpinnerText(SpinnerLabelText);
        WebViewObject.GetComponent<UniWebView>().SetShowSpinnerWhileLoading(true);
        WebViewObject.GetComponent<UniWebView>().BackgroundColor = Color.clear;
        WebViewObject.transform.position = new Vector3(0, 0, 0);
        if (Url.Contains("http"))
        {
            WebViewObject.GetComponent<UniWebView>().Load(Url.Replace(" ", "%20"));
        }
        else
        {
            WebViewObject.GetComponent<UniWebView>().Load("file://" + Url.Replace(" ", "%20"));
        }
        }
        catch
        {
        }
        return WebViewObject;
    }

    /// <summary>
    /// A null object is ignored.
    /// </summary>
    public static void Close(GameObject WebviewObject)
    {
        if (WebviewObject != null)
        {
            // The component is destroyed separately from its object. Unity carries out both
            // Destroy calls at the end of the frame, so the object remains until then.
            Destroy(WebviewObject.GetComponent<UniWebView>());
            Destroy(WebviewObject);
        }
    }
}
