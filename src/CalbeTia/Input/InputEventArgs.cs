/*
 * Event argument types that InputManager passes to its handlers: the direction of a detected
 * swipe, and the key whose release was detected.
 */
using System;
using UnityEngine;

namespace CalbeTia.Input
{
    /// <summary>
    /// スワイプの方向
    /// </summary>
    public enum SlideDirection
    {
        /// <summary>
        /// Left and Right come from moves that are mostly horizontal, and Upper and Down from moves
        /// that are mostly vertical, with Upper meaning positive screen y.
        /// </summary>
        Left,
        Right,
        Upper,
        Down
    }

    /// <summary>
    /// スワイプイベントの引数
    /// </summary>
    public class SlideEventArgs : EventArgs
    {
        /// <summary>
        /// スワイプの方向
        /// </summary>
        public SlideDirection direction;

        public SlideEventArgs(SlideDirection direction)
        {
            this.direction = direction;
        }
    }

    /// <summary>
    /// キー入力イベントの引数
    /// </summary>
    public class KeyInputEventArgs : EventArgs
    {
        /// <summary>
        /// 離されたキー
        /// </summary>
        public KeyCode key;

        public KeyInputEventArgs(KeyCode key)
        {
            this.key = key;
        }
    }
}
