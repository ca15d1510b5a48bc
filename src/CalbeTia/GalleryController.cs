/*
 * Handles input on the gallery screen: a back button, two arrows that slide the view, and five
 * character buttons that switch the shown panel. Character buttons reset the gallery page to 0
 * before the view changes panel. The back button clears the gallery state and returns to Home or
 * to the character home, handing over the gallery's character id.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CalbeTia {
    using NovelEngine;
    using UI;
    using Input;

    public class GalleryController : ControllerBase<GalleryModel, GalleryView>
    {
        public GalleryController() { }

        override public void Initialize()
        {
            Find( "BackButton" ).GetComponent<UnityEngine.UI.Button>().onClick.AddListener( OnClickBackBtn );

            Find( "LeftAnnounce" ).GetComponent<Button>().onClick.AddListener(OnLeftButtonClick);
            Find( "RightAnnounce" ).GetComponent<Button>().onClick.AddListener(OnRightButtonClick);

            // Each button receives its own name and id as delegate arguments, so every click
            // reports that button's values rather than a shared loop variable.
            System.Action<UnityEngine.UI.Button, string, int> act = ( button, btnName, id ) =>
            {
                button.onClick.AddListener(() => OnCharButtonClick(btnName, id));
            };

            for (int i = 1; i <= 5; i++)
            {
                // Produces Button01 to Button05, paired with ids 1 to 5.
                string btnName = string.Format("Button0{0}", i);
                Button btn = Find(btnName).GetComponent<Button>();
                act(btn, btnName, i);
            }
        }

        void OnCharButtonClick( string name, int charId )
        {
            GalleryModel.pageId = 0;
            view.ChangePanel(name, charId);
        }

        void OnClickBackBtn()
        {
            AudioManager.StopBGM();
            string assignedScene = "CharacterHome";
            // fromHome is read here before it is reset below, so the target scene is fixed first.
            assignedScene = GalleryModel.fromHome ? "Home" : assignedScene;
            CharacterHomeModel.charId = GalleryModel.charId;
            GalleryModel.fromHome = false;
            GalleryModel.pageId = 0;
            SceneManager.LoadScene(assignedScene);
        }

        void OnLeftButtonClick()
        {
            view.moveObject(SlideDirection.Right);
        }

        void OnRightButtonClick()
        {
            view.moveObject(SlideDirection.Left);
        }
    }
}
