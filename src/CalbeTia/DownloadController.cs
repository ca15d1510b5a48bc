/*
 * Checks network reachability, downloads the asset bundles for the current app version, then picks
 * the next scene. Initialize shows a retry dialog when offline, or else calls StartDownload.
 * AssetDownloadManager then reports back through OnComplete, view.OnProgress or OnError. Both the
 * offline dialog and the error dialog retry by calling Initialize again, so reachability is
 * checked again before each new attempt. OnComplete chooses the scene from whether global user
 * data exists and whether the terms check passes.
 */
using UnityEngine;

namespace CalbeTia
{
    using Net;
    using UI;
    using NovelEngine;
    public class DownloadController : ControllerBase<NullModel, DownloadView>
    {
        /// <summary>
        /// Localization keys for the dialog bodies; the text is fetched in the user's main
        /// language.
        /// </summary>
        const string ID_ERROR = "0006-0001";
        const string ID_NONETWORK = "0006-0002";

        public DownloadController() { }

        public override void Initialize()
        {
            if( Application.internetReachability == NetworkReachability.NotReachable )
            {
                Dialog dlg = new Dialog();
                dlg.Show(
                    Localization.GetText( ID_NONETWORK, UserData.global.mainLanguage ),
                    Localization.GetText( "0000-0007", UserData.global.mainLanguage ),
                    new DialogButton( Localization.GetText( "0000-0012", UserData.global.mainLanguage ), ()=>{
                        dlg.Close();
                        Initialize();
                    })
                );
                // Returning here means StartDownload waits until the user taps the dialog button
                // and a later reachability check passes.
                return;
            }

            StartDownload();
        }

        public void StartDownload()
        {
            var url = "https://001.app-site.example/assets/";
            // The version segment sits between the base address and the platform folder, so each
            // app version reads its own asset list and bundles.
            url += AppConfig.version + "/android/";
            AssetDownloadManager.StartDownload(
                url + "asset_list.json",
                url,
                AppConfig.assetBundlePath,
                OnComplete,
                view.OnProgress,
                OnError,
                false
            );
        }

        void OnComplete( System.Object obj, System.EventArgs e )
        {
            // The download manager and loaded bundles are released before the scene changes.
            AssetDownloadManager.Destroy();
            AssetBundleManager.UnloadAssetBundle();
            if( UserDataManager.ExistsGlobal() == true )
            {
                if( Terms.IsConfirm( int.Parse( Application.DateTime.ToString( "yyyyMMdd" ) ) ) == false )
                {
                    SceneManager.LoadScene( "Eula" );
                    return;
                }
                SceneManager.LoadScene( "Home" );
            }
            else
            {
                SceneManager.LoadScene( "LanguageSelect" );
            }
        }

        void OnError( System.Object obj, System.EventArgs e )
        {
            AssetDownloadManager.Destroy();
            Dialog dlg = new Dialog();
            dlg.Show( 
                Localization.GetText( ID_ERROR, UserData.global.mainLanguage ),
                Localization.GetText( "0000-0007", UserData.global.mainLanguage ),
                new DialogButton( Localization.GetText( "0000-0012", UserData.global.mainLanguage ), ()=>{
                    dlg.Close();
                    Initialize();
                })
            );
        }
    }
}
