/*
 * Starts and stops particle effects, each in its own layer slot just above Layer.EFFECT. Fire,
 * rain and snow can therefore run together, and Stop removes all three.
 */
using UnityEngine;

namespace CalbeTia.NovelEngine
{
    /// <summary>
    /// 画面エフェクト（火、雨、雪）
    /// エフェクトレイヤーにパーティクルを置く
    /// </summary>
    public class Effect
    {
        /// <summary>
        /// Fractional offsets give each effect a distinct layer key; rain, for example, sits at
        /// Layer.EFFECT + 0.2.
        /// </summary>
        private const float FIRE = Layer.EFFECT + 0.1f;
        private const float RAIN = Layer.EFFECT + 0.2f;
        private const float SNOW = Layer.EFFECT + 0.3f;

        /// <summary>
        /// 全エフェクトを止める。
        /// </summary>
        public static void Stop()
        {
            LayerManager.Remove(FIRE);
            LayerManager.Remove(RAIN);
            LayerManager.Remove(SNOW);
        }

        public static void FireStart()
        {
            Play(FIRE, "Effect.Fire");
        }

        /// <summary>
        /// 雨を降らせる。
        /// </summary>
        /// <param name="angle">降る角度</param>
        /// <param name="scale">雨粒の大きさ</param>
        public static void RainStart(float angle, float scale)
        {
            var obj = Play(RAIN, "Effect.Rain");
            // Rotation about the z axis sets the fall angle, and the scale leaves z at 1.
            obj.transform.localEulerAngles = new Vector3(0, 0, angle);
            obj.transform.localScale = new Vector3(scale, scale, 1);
        }

        public static void SnowStart()
        {
            Play(SNOW, "Effect.Snow");
        }

        private static GameObject Play(float layer, string name)
        {
            var obj = LayerManager.Get<ParticleSystem>(LayerItem.EFFECT, layer);
            obj.name = name;
            // Starts the particles, then resorts layers so the new object draws in order.
            obj.GetComponent<ParticleSystem>().Play();
            LayerManager.UpdateSort();
            return obj;
        }
    }
}
