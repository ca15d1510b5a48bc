/*
 * Sets the alpha of each given image and leaves its red, green and blue unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CalbeTia.NovelEngine
{
    public class Utility
    {
        public static void SetImageAlpha(Image[] images, float alpha)
        {
            for (int i = 0; i < images.Length; ++i)
            {
                // Color is a struct, so it is copied, changed and then assigned back.
                var color = images[i].color;
                color.a = alpha;
                images[i].color = color;
            }
        }
    }
}
