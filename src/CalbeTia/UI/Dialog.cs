/*
 * Builds a modal dialog from plain components at run time. Show creates a top-sorted full-screen
 * Canvas whose dimmed Image blocks clicks on the UI behind it, then adds a title, a message and
 * one button for each DialogButton. Close destroys that tree. A button closes the dialog before
 * running its action, so the action can call Show again without its new dialog being destroyed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace CalbeTia.UI
{
    /// <summary>
    /// ダイアログのボタン
    /// </summary>
    public class DialogButton
    {
        /// <summary>
        /// ボタンの文言
        /// </summary>
        public string label;

        /// <summary>
        /// 押されたときの処理
        /// </summary>
        public Action onClick;

        public DialogButton(string label, Action onClick)
        {
            this.label = label;
            this.onClick = onClick;
        }
    }

    /// <summary>
    /// モーダルダイアログ
    /// "Dialog"（Canvas）の下に "DialogTitle", "DialogMessage", "DialogButton1".."DialogButtonN" を作る
    /// ボタンが押されるとダイアログを閉じてからボタンの処理を呼ぶ
    /// </summary>
    public class Dialog
    {
        /// <summary>
        /// 他の UI より手前に表示するための sortingOrder
        /// </summary>
        const int SORTING_ORDER = 1000;

        /// <summary>
        /// Root of the dialog on screen, or null when closed. Show assigns it every time, so Close
        /// reaches only the latest dialog.
        /// </summary>
        GameObject root;

        public Dialog()
        {
        }

        /// <summary>
        /// ダイアログを表示する
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <param name="title">タイトル（空の場合は表示しない）</param>
        /// <param name="buttons">ボタン</param>
        public void Show(string message, string title, params DialogButton[] buttons)
        {
            // 全面の Image が下の UI への操作を遮る
            root = new GameObject("Dialog", typeof(RectTransform), typeof(Canvas), typeof(GraphicRaycaster), typeof(Image));
            // The sorting order puts this canvas above other UI canvases, which is what makes the
            // blocking Image cover them.
            root.GetComponent<Canvas>().sortingOrder = SORTING_ORDER;
            root.GetComponent<Image>().color = new Color(0, 0, 0, 0.5f);

            // The title object is always created and is left inactive when the title is null or
            // empty.
            ViewBase.CreateText(root, "DialogTitle", title).SetActive(!string.IsNullOrEmpty(title));
            ViewBase.CreateText(root, "DialogMessage", message);
            for (var i = 0; i < buttons.Length; i++)
            {
                // Copied into a local so each lambda keeps its own button; capturing i would read
                // the index after the loop ends.
                var button = buttons[i];
                var obj = ViewBase.CreateButton(root, "DialogButton" + (i + 1), () =>
                {
                    Close();
                    if (button.onClick != null)
                    {
                        button.onClick();
                    }
                });
                ViewBase.CreateText(obj, "Text", button.label);
            }
        }

        /// <summary>
        /// ダイアログを閉じる（閉じている場合は何もしない）
        /// </summary>
        public void Close()
        {
            if (root != null)
            {
                GameObject.Destroy(root);
            }
            // Reset even when already null, so Close can be called any number of times.
            root = null;
        }
    }
}
