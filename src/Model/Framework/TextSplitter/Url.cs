/*
 * Text component for a URL: it keeps the given string as its text and reports its type as Url.
 */
using System;

namespace WTwitter.Model.Framework.TextSplitter
{
	/// <summary>
	/// URLを表すテキスト部品
	/// </summary>
	internal sealed class Url : TextComponent
	{
		public Url(string urlString)
		{
			Text = urlString;
		}

		#region TextComponent メンバ

		public override TextComponentType Type
		{
			get { return TextComponentType.Url; }
		}

		#endregion
	}
}
