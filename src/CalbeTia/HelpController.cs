/*
 * Shows the help page for the user's main language in a web view laid over the scene, which Home
 * loads additively. The close button hides the web view and destroys its game object. It then
 * unloads this scene by its own name.
 */
using UnityEngine;

namespace CalbeTia {
    using UI;
    using NovelEngine.Data;
    public class HelpController : ControllerBase<NullModel, HelpView>
    {
        WebViewObject webViewObject;
        public HelpController() { }

        override public void Initialize()
        {
            Find( "CloseButton" ).GetComponent<UnityEngine.UI.Button>().onClick.AddListener(
                ()=>
                {
                    webViewObject.SetVisibility( false );
                    GameObject.Destroy( webViewObject.gameObject );
                    SceneManager.UnloadScene( scene.name );
                }
            );


            int bottom, top, right;
            int left = 0;
            // Padding is defined in a 960x540 layout and scaled to the screen with integer maths.
            // A 1080-pixel-high screen gets a bottom of 44*1080/540 = 88 and a top of 210.
            int padding_b = (int)(44 * Screen.height/540);
            int padding_t = (int)(105 * Screen.height/540);
            int padding_w = (int)(76 * Screen.width/960);
            right = padding_w;
            left = padding_w;
            bottom = padding_b;
            top = padding_t;
            webViewObject = new GameObject("WebViewObject").AddComponent<WebViewObject>();
            webViewObject.Init(
                null,
                false,
                string.Empty,
                (msg)=>
                {
                    Debug.Log( "err msg : " + msg );
                    throw new UnityException( "HelpController : webView Error" );
                }
            );
            
            webViewObject.LoadURL("https://www.app-site.example/" + Localization.LangToShort(UserData.global.mainLanguage) + "/help.html");
            webViewObject.SetMargins( left, top, right, bottom );
            webViewObject.SetVisibility( true );
        }

    }
}
