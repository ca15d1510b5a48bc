/*
 * Creates full-screen color layers for the novel engine. LoadLayer builds a one-pixel white
 * sprite, stretches it over its parent through the anchors and tints it with the given color.
 * Restore parses a saved tab-separated command back into such a layer and records the command with
 * LayerManager.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace CalbeTia.NovelEngine
{
    public class Sheet
    {
        public static GameObject LoadLayer(float layerId, Color color)
        {
            // A white pixel is used so that the Image color alone decides the shown color.
            var texture = new Texture2D(1, 1);
            texture.SetPixel(0, 0, Color.white);
            texture.Apply();

            var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));

            // Sheetは呼び出されるごとにリセットする
            if (LayerManager.Contains(layerId))
            {
                LayerManager.Remove(layerId);
            }

            // Any layer already at this id is removed first, so each call gets a fresh layer.
            var layer = LayerManager.Get<Image>(LayerItem.SHEET, layerId);
            var rectTransform = layer.GetComponent<RectTransform>();
            rectTransform.localPosition = Vector3.zero;
            rectTransform.sizeDelta = Vector2.zero;
            rectTransform.anchorMax = Vector2.one;
            rectTransform.anchorMin = Vector2.zero;
            layer.GetComponent<Image>().sprite = sprite;
            layer.GetComponent<Image>().color = color;

            return layer;
        }

        public static void Restore(string[] command)
        {
            // command[2] holds four slash-separated floats for red, green, blue and alpha, parsed
            // with the invariant culture so a decimal point works under any locale; for example,
            // 0/0/0/0.5 gives half-transparent black.
            var list = command[2].Split('/');
            var color = new Color(float.Parse(list[0], CultureInfo.InvariantCulture), float.Parse(list[1], CultureInfo.InvariantCulture), float.Parse(list[2], CultureInfo.InvariantCulture), float.Parse(list[3], CultureInfo.InvariantCulture));
            // The layer id is offset from Layer.CHARACTER by the number in command[1].
            var layerId = Layer.CHARACTER + int.Parse(command[1]);
            LoadLayer(layerId, color);
            // Stores the command, rejoined with tabs, as this layer's data.
            LayerManager.SetData(layerId, string.Join("\t", command));
        }
    }
}
