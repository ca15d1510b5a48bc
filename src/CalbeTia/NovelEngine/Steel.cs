/*
 * Shows and restores the steel image layer. SteelImpl is the asset loader that the Steel singleton
 * holds. LoadLayer loads a sprite by character id and steel id, sizes the layer to the sprite and
 * sets its alpha.
 */
using CalbeTia.Object;
using UnityEngine;
using UnityEngine.UI;

namespace CalbeTia.NovelEngine
{
    public class SteelImpl : AssetLoader
    {
        /// <summary>
        /// Returns the same instance as Steel.I.
        /// </summary>
        public static SteelImpl I { get { return Steel.I; } }
    }

    public class Steel : SingletonObject<SteelImpl>
    {
        public static GameObject LoadLayer(int charId, string steelId, float alpha)
        {
            var  sprite = I.Load<Sprite>(new string[] { charId.ToString(), steelId });
            var layer = LayerManager.Get<Image>(LayerItem.STEEL, Layer.STEEL);
            var rectTransform = layer.GetComponent<RectTransform>();
            rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
            layer.GetComponent<Image>().sprite = sprite;
            layer.GetComponent<Image>().color = new Color(1, 1, 1, alpha);

            return layer;
        }

        /// <summary>
        /// A スチル表示 command restores the image at full alpha, and any other command removes the
        /// steel layer; the sort order is updated in both cases.
        /// </summary>
        public static void Restore(string[] data)
        {
            if (data[0] == "スチル表示")
            {
                LoadLayer(int.Parse(data[1]), data[2], 1);
            }
            else
            {
                LayerManager.Remove(Layer.STEEL);
            }
            LayerManager.UpdateSort();
        }
    }
}
