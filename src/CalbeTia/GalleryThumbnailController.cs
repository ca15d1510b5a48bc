/*
 * Turns a short press on the base panel into a move to the Gallery scene. The arrow buttons slide
 * the thumbnails only while GalleryThumbnailModel.buttonFlg is set. Pointer-down stores the start
 * position and pointer-up stores the end position. Gallery loads only for a single click that
 * moved 40 or less, so swipes and double taps do nothing here.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CalbeTia {
    
    using Input;

    public class GalleryThumbnailController : ControllerBase<GalleryThumbnailModel, GalleryThumbnailView>
    {
        /// <summary>
        /// Shared by the pointer-down and pointer-up handlers; only the latest pair is compared.
        /// </summary>
        Vector2 startPos = new Vector2(0, 0);
        Vector2 endPos = new Vector2(0, 0);
        public GalleryThumbnailController() { }

        override public void Initialize()
        {
            EventTrigger basePanelTrigger = Find( "BasePanel" ).AddComponent<EventTrigger>();

            EventTrigger.Entry onDownEvent = new EventTrigger.Entry();
            onDownEvent.eventID = EventTriggerType.PointerDown;

            onDownEvent.callback.AddListener( OnDownClick );

            basePanelTrigger.triggers.Add(onDownEvent);

            EventTrigger.Entry onUpEvent = new EventTrigger.Entry();
            onUpEvent.eventID = EventTriggerType.PointerUp;

            onUpEvent.callback.AddListener( OnUpClick );

            basePanelTrigger.triggers.Add(onUpEvent);

            Find( "LeftAnnounce" ).GetComponent<Button>().onClick.AddListener(OnLeftButtonClick);
            Find( "RightAnnounce" ).GetComponent<Button>().onClick.AddListener(OnRightButtonClick);
        }

        void OnDownClick(BaseEventData downData)
        {
            PointerEventData downPointerData = downData as PointerEventData;
            startPos = downPointerData.position;
        }

        void OnUpClick(BaseEventData upData)
        {
            PointerEventData upPointerData = upData as PointerEventData;
            endPos = upPointerData.position;

            // A second or later click in a quick series ends here without opening the gallery.
            if (upPointerData.clickCount >= 2) return;

            float distance = Vector2.Distance(startPos, endPos);
            
            // For example, a press at (100,100) released at (130,140) is 50 apart, so it counts as
            // a drag and is ignored.
            if (System.Math.Abs(distance) > 40) return;

            SceneManager.fromScene = "GalleryThumbnail";
            SceneManager.LoadScene("Gallery");
        }

        void OnLeftButtonClick()
        {
            if (GalleryThumbnailModel.buttonFlg)
            {
                view.moveObject(SlideDirection.Right);
            }
        }

        void OnRightButtonClick()
        {
            if (GalleryThumbnailModel.buttonFlg)
            {
                view.moveObject(SlideDirection.Left);
            }
        }

    }
}
