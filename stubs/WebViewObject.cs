// Stand-in for the unity-webview plugin's WebViewObject (no browser on this machine): Init keeps the
// loaded callback, LoadURL keeps the URL and reports it loaded (ld), SetVisibility keeps its value;
// `url` and `visibility` are read back by the player's `show`.
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    public delegate void Callback(string msg);

    Callback onLoaded;

    /// <summary>The last URL loaded, or null.</summary>
    public string url { get; private set; }

    public bool visibility { get; private set; }

    public void Init(Callback cb = null, bool transparent = false, string ua = "", Callback err = null, Callback ld = null, bool enableWKWebView = false)
    {
        onLoaded = ld;
    }

    public void LoadURL(string url)
    {
        this.url = url;
        if (onLoaded != null)
        {
            onLoaded(url);
        }
    }

    /// <summary>No view to place: the player prints the page's URL, not the page.</summary>
    public void SetMargins(int left, int top, int right, int bottom)
    {
    }

    public void SetVisibility(bool v)
    {
        visibility = v;
    }
}
