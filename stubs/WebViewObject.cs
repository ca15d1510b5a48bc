// Stand-in for the unity-webview plugin's WebViewObject (no browser on this machine): Init keeps the
// callbacks, LoadURL keeps the URL and reports it loaded (ld), SetMargins and SetVisibility keep
// their values; `url`, `visibility` and the margins are read back by the player's `show`.
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    public delegate void Callback(string msg);

    Callback onJS;
    Callback onError;
    Callback onLoaded;

    /// <summary>The last URL loaded, or null.</summary>
    public string url { get; private set; }

    public bool visibility { get; private set; }

    public int marginLeft { get; private set; }
    public int marginTop { get; private set; }
    public int marginRight { get; private set; }
    public int marginBottom { get; private set; }

    public void Init(Callback cb = null, bool transparent = false, string ua = "", Callback err = null, Callback ld = null, bool enableWKWebView = false)
    {
        onJS = cb;
        onError = err;
        onLoaded = ld;
    }

    public void LoadURL(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            return;
        }
        this.url = url;
        if (onLoaded != null)
        {
            onLoaded(url);
        }
    }

    public void SetMargins(int left, int top, int right, int bottom)
    {
        marginLeft = left;
        marginTop = top;
        marginRight = right;
        marginBottom = bottom;
    }

    public void SetVisibility(bool v)
    {
        visibility = v;
    }

    public bool GetVisibility()
    {
        return visibility;
    }
}
