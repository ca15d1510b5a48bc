/*
 * Shows the notice page for the user's main language in a web view. A close button hides the view,
 * destroys it and unloads this scene by name. Margins come from the screen size: the bottom is 8
 * percent of the height, the top 22 percent of the rest, and each side is fixed at 78.
 */
using UnityEngine;

namespace CalbeTia {
    using UI;
    using NovelEngine.Data;
    public class NoticeController : ControllerBase<NullModel, NoticeView>
    {
        WebViewObject webViewObject;

        public NoticeController() { }

        override public void Initialize()
        {
            Find( "CloseButton" ).GetComponent<UnityEngine.UI.Button>().onClick.AddListener(
                ()=>
                {
                    webViewObject.SetVisibility( false );
                    GameObject.Destroy( webViewObject.gameObject );
                    SceneManager.UnloadScene( scene.name, true );
                }
            );


            int bottom;
            int top = 0;
            // On a 1080-pixel-high screen, bottom is (int)86.4 = 86 and top is (int)((1080 - 86) *
            // 0.22) = (int)218.68 = 218.
            bottom = (int)(Screen.height * 0.08);
            top = (int)((Screen.height - bottom) * 0.22);

            webViewObject = new GameObject("WebViewObject").AddComponent<WebViewObject>();
            webViewObject.Init(
                (msg) =>
                {
                    Debug.Log( "msg : " + msg );
                },
                false,
                string.Empty,
                (msg)=>
                {
                    Debug.Log( "err msg : " + msg );
                    throw new UnityException( "Notice : webView Error" );
                },
                (jsInput)=>
                {
                    Debug.Log( string.Format( "CallOnLoaded[{0}]", jsInput ) );
                },
                false
            );
            webViewObject.LoadURL("https://www.app-site.example/" + Localization.LangToShort(UserData.global.mainLanguage) + "/notice.html");
            webViewObject.SetMargins( 78, top, 78, bottom );
            webViewObject.SetVisibility( true );
        }

    }
}
