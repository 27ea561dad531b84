/*
 * Gives TextComponent a static entry point for splitting a string into components, passing the
 * text straight to Splitter.Split and returning its sequence unchanged.
 */
using System;
using System.Collections.Generic;

namespace WTwitter.Model.Framework.TextSplitter {
    /// <summary>
    /// テキストを分割した際の構成要素を表すクラス
    /// </summary>
    public partial class TextComponent {
        /// <summary>
        /// テキストを分割し、分割したものをすべて構成要素クラスのインスタンスに詰めて列挙する
        /// </summary>
        /// <param name="text">対象となる文字列</param>
        /// <returns>構成員IEnumerable</returns>
        public static IEnumerable<TextComponent> Split(string text) {
            return Splitter.Split(text);
        }
    }
}
