/*
 * Breaks a message into lines that fit a UI Text box, estimating glyph widths from the font size
 * instead of measuring the font. Existing newlines are kept. Each line is filled one character at
 * a time and broken before a character that would overflow, moving back to the last space when
 * there is one.
 */
using System.Text;

namespace CalbeTia.Text
{
    /// <summary>
    /// 禁則処理つきの改行
    /// </summary>
    public class Hyphenation
    {
        /// <summary>
        /// 行頭に置かない文字
        /// </summary>
        private const string NOT_LINE_HEAD = "、。，．・：；？！ー）」』】〉》…,.:;!?)";

        /// <summary>
        /// メッセージをテキストボックスの幅で改行する。
        /// 全角は1文字、半角は0.5文字の幅とし、英単語の途中では改行しない。
        /// </summary>
        public static string TextChange(UnityEngine.UI.Text box, string message)
        {
            var width = box.rectTransform.rect.width;
            // A box not yet laid out, or a zero font size, would force a break after every
            // character, so the message is returned unchanged.
            if (width <= 0 || box.fontSize <= 0)
            {
                return message;
            }

            var result = new StringBuilder();
            foreach (var line in message.Split('\n'))
            {
                if (result.Length > 0)
                {
                    result.Append('\n');
                }

                var current = new StringBuilder();
                foreach (var c in line)
                {
                    // A break needs an overflow and a non-empty line, so one too-wide character
                    // still goes in. A NOT_LINE_HEAD character is appended past the width instead.
                    if (Width(current, box.fontSize) + CharWidth(c, box.fontSize) > width
                        && current.Length > 0 && NOT_LINE_HEAD.IndexOf(c) < 0)
                    {
                        var space = current.ToString().LastIndexOf(' ');
                        // Example: fontSize 20 gives 10 per half-width character, width 100. With
                        // "hello worl" (100) plus 'd', "hello" is emitted and "worl" carries on to
                        // become "world".
                        if (c != ' ' && space > 0)
                        {
                            result.Append(current.ToString(0, space)).Append('\n');
                            current.Remove(0, space + 1);
                        }
                        else
                        {
                            result.Append(current).Append('\n');
                            current.Length = 0;
                        }
                        if (c == ' ')
                        {
                            continue;
                        }
                    }
                    current.Append(c);
                }
                result.Append(current);
            }
            return result.ToString();
        }

        private static float CharWidth(char c, int fontSize)
        {
            // Characters below U+0100 count as half the font size; all others count as the full
            // size.
            return c < 0x100 ? fontSize * 0.5f : fontSize;
        }

        private static float Width(StringBuilder s, int fontSize)
        {
            var width = 0.0f;
            for (int i = 0; i < s.Length; ++i)
            {
                width += CharWidth(s[i], fontSize);
            }
            return width;
        }
    }
}
