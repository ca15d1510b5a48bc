/*
 * Shows backgrounds in the background layer. BackgroundImpl exposes the shared loader as its own
 * I, LoadLayer stretches a loaded sprite across the layer, and Restore rebuilds or clears the
 * layer from a saved script row.
 */
using CalbeTia.Object;
using UnityEngine;
using UnityEngine.UI;

namespace CalbeTia.NovelEngine
{
    public class BackgroundImpl : AssetLoader
    {
        public static BackgroundImpl I
        {
            get { return Background.I; }
        }
    }

    public class Background : SingletonObject<BackgroundImpl>
    {
        /// <summary>
        /// 背景を背景レイヤーいっぱいに表示する。
        /// </summary>
        public static GameObject LoadLayer(string id, float alpha)
        {
            var sprite = I.Load<Sprite>(id);
            var layer = LayerManager.Get<Image>(LayerItem.BACKGROUND, Layer.BACKGROUND);
            var rectTransform = layer.GetComponent<RectTransform>();
            // A zero size delta with anchors from 0 to 1 stretches the rect to its parent's full
            // size, whatever the sprite's pixel size.
            rectTransform.localPosition = Vector3.zero;
            rectTransform.sizeDelta = Vector2.zero;
            rectTransform.anchorMax = Vector2.one;
            rectTransform.anchorMin = Vector2.zero;
            layer.GetComponent<Image>().sprite = sprite;
            layer.GetComponent<Image>().color = new Color(1, 1, 1, alpha);

            return layer;
        }

        /// <summary>
        /// 「背景表示 \t 背景ID」の行から背景を作り直す。それ以外の行なら背景を消す。
        /// </summary>
        public static void Restore(string[] data)
        {
            if (data[0] == "背景表示")
            {
                LoadLayer(data[1], 1);
                // The row is stored joined by tabs so that a later Restore can split it back into
                // the same fields.
                LayerManager.SetData(Layer.BACKGROUND, string.Join("\t", data));
            }
            else
            {
                LayerManager.Remove(Layer.BACKGROUND);
            }
            // Sorting runs on both branches, so layer order is refreshed after either adding or
            // removing the background.
            LayerManager.UpdateSort();
        }
    }
}
