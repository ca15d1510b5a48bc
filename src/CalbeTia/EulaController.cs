/*
 * Shows the end-user licence agreement in an embedded web view with Agree and Disagree buttons.
 * Initialize wires the buttons and computes margins that keep the web view inside a 16:9 area
 * scaled to the screen. It then loads the agreement page for the user's main language. Agreeing
 * destroys the web view and records confirmation through Terms.Confirm. It then goes to the
 * prologue when no game slot 0 exists, or to Home otherwise. Disagreeing hides the web view behind
 * a dialog that either restores it or quits.
 */
using UnityEngine;

namespace CalbeTia{
    using UI;
    using NovelEngine;

    public class EulaController : ControllerBase<NullModel, EulaView>
    {
        /// <summary>
        /// Created in Initialize and shared with the button handlers; set to null once the user
        /// agrees.
        /// </summary>
        WebViewObject webViewObject;
        public EulaController() { }

        override public void Initialize()
        {
            // 同意
            Find( "AgreeButton" ).GetComponent<UnityEngine.UI.Button>().onClick.AddListener(
                ()=>
                {
                    GameObject.Destroy( webViewObject );
                    webViewObject = null;
                    Terms.Confirm();
                    if( UserDataManager.ExistsGame( 0 ) == false )
                    {
                        // プロローグへ
                        ScenarioMainModel.SetPrologue();
                        // Records this controller's class name as the origin scene before the
                        // scenario loads.
                        SceneManager.fromScene = this.GetType().Name;
                        SceneManager.LoadScene( "ScenarioMain" );
                    }
                    else
                    {
                        // 最初に戻る
                        SceneManager.LoadScene( "Home" );
                    }
                }
            );
            // 同意しない
            Find( "DisagreeButton" ).GetComponent<UnityEngine.UI.Button>().onClick.AddListener( OnDisagree );

            // Reference layout of 960 by 540 units; the margin constants below are in these units
            // and are scaled to real pixels.
            float fix_x = 16 * 60;
            float fix_y = 9 * 60;
            float aspect = (float)Screen.height/(float)Screen.width;
            float aspectFix = fix_y/fix_x;
            int bottom, top, right;
            int left = 0;
            // Compares height-to-width ratios; 16:9 gives 0.5625. A wider screen, such as
            // 2340x1080 at about 0.46, takes this branch and gets extra side padding. A taller
            // one, such as 1024x768 at 0.75, takes the else branch and gets extra top and bottom
            // padding.
            if( aspectFix > aspect )
            {
                //Y軸が切れるケース
                float ratio = fix_y/Screen.height;
                float idealWidth = fix_x/(Screen.width*ratio); 
                // Half the screen width beyond a 16:9 area of the same height. For 2340x1080 this
                // is (2340 - 1920) / 2 = 210, so each side becomes (int)(76*2340/960 + 210) = 395
                // and top and bottom become 189.
                float adjustWidthPos = (Screen.width - Screen.width*idealWidth)/2;
                bottom = (int)(94.5 * Screen.height/fix_y);
                top    = (int)(94.5 * Screen.height/fix_y);
                right  = (int)(76 * Screen.width/fix_x + adjustWidthPos);
                left   = (int)(76 * Screen.width/fix_x + adjustWidthPos);
            }
            else
            {
                //X軸が切れるケース
                float ratio = fix_x/Screen.width;
                // Half the screen height beyond a 16:9 area of the same width. For 1024x768 this
                // is (768 - 576) / 2 = 96, so top and bottom become (int)(94.5*768/540 + 96) = 230
                // and each side becomes 81.
                float idealHeight = fix_y/(Screen.height*ratio); 
                float adjustHeightPos = (Screen.height - Screen.height*idealHeight)/2;
                bottom = (int)(94.5 * Screen.height/fix_y + adjustHeightPos);
                top    = (int)(94.5 * Screen.height/fix_y + adjustHeightPos);
                right  = (int)(76 * Screen.width/fix_x);
                left   = (int)(76 * Screen.width/fix_x);
            }

            //WebViewObject
            webViewObject = Find( "WebViewObject" ).AddComponent<WebViewObject>();
            webViewObject.Init(
                (msg) =>
                {
                    Debug.Log( "msg : " + msg );
                },
                false,
                string.Empty,
                (err)=>
                {
                    Debug.Log( "err msg : " + err );
                    throw new UnityException( "Notice : webView Error" );
                },
                (jsInput)=>
                {
                    Debug.Log( string.Format( "CallOnLoaded[{0}]", jsInput ) );
                },
                false
            );

            string platform = "android";
            // The page address carries the short form of the main language, so the agreement
            // appears in the language picked earlier.
            string url = "https://www.app-site.example/"+ Localization.LangToShort(UserData.global.mainLanguage) + "/eula.html?appid=001&platform=" + platform;
            webViewObject.LoadURL(url);
            webViewObject.SetMargins( left, bottom, right, top );
            webViewObject.SetVisibility( true );
        }

        void OnDisagree()
        {
            // The web view stays hidden while the dialog is up. Only the first button shows it
            // again; the second quits the app.
            webViewObject.SetVisibility( false );
            Dialog dlg = new Dialog();
            dlg.Show( 
                Localization.GetText( "0000-0010", UserData.global.mainLanguage ),
                string.Empty,
                new DialogButton( Localization.GetText( "0000-0002", UserData.global.mainLanguage ), ()=>{
                    dlg.Close();
                    webViewObject.SetVisibility( true );
                }),
                new DialogButton( Localization.GetText( "0000-0001", UserData.global.mainLanguage ), ExitApp)
            );
        }

        void ExitApp()
        {
            Application.Quit();
        }
    }
}
