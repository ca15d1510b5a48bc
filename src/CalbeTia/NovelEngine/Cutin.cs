/*
 * Shows a cutin image centered in the cutin layer at the sprite's own pixel size, loading it
 * through CutinImpl. Restore rebuilds the cutin from a script row and stores the row as layer
 * data, or removes it for "none". Both paths resort layers afterwards.
 */
using CalbeTia.Object;
using UnityEngine;
using UnityEngine.UI;

namespace CalbeTia.NovelEngine
{
    public class CutinImpl : AssetLoader
    {
        public static CutinImpl I
        {
            get { return Cutin.I; }
        }
    }

    public class Cutin : SingletonObject<CutinImpl>
    {
        /// <summary>
        /// カットインを画像の大きさで中央に表示する。
        /// </summary>
        public static GameObject LoadLayer(string id)
        {
            var sprite = I.Load<Sprite>(id);
            var layer = LayerManager.Get<Image>(LayerItem.CUTIN, Layer.CUTIN);
            var rectTransform = layer.GetComponent<RectTransform>();
            // Centered, with the size taken from the sprite rect: a 640x360 sprite gives a
            // sizeDelta of (640, 360).
            rectTransform.localPosition = Vector3.zero;
            rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
            layer.GetComponent<Image>().sprite = sprite;

            return layer;
        }

        /// <summary>
        /// 「カットイン表示 \t カットインID」の行からカットインを作り直す。IDが none なら消す。
        /// </summary>
        public static void Restore(string[] data)
        {
            if (data[1] == "none")
            {
                LayerManager.Remove(Layer.CUTIN);
            }
            else
            {
                LoadLayer(data[1]);
                // The row is stored as layer data so the cutin can be rebuilt from it again.
                LayerManager.SetData(Layer.CUTIN, string.Join("\t", data));
            }
            // Layers are resorted after both removal and load.
            LayerManager.UpdateSort();
        }
    }
}
