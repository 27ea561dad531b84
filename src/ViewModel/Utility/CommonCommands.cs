/*
 * Supplies an application-wide command, created on first use, that opens a URL given as its
 * parameter.
 */
using System;

namespace WTwitter.ViewModel.Utility
{
	/// <summary>
	/// アプリケーション全体で使用されるコマンドの提供
	/// </summary>
	public static class CommonCommands
	{
		private static RelayCommand _openByBrowser;
		public static RelayCommand OpenByBrowser
		{
			get
			{
				if (_openByBrowser == null) _openByBrowser = new RelayCommand((param) => OpenUrl(param as String));

				return _openByBrowser;
			}
		}

		private static void OpenUrl(string url)
		{
			Uri uri;
			// A non-string parameter becomes null here and fails to parse, as does a relative URL,
			// and nothing happens.
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) return;
			// Only http and https are launched, so a "file:" or "mailto:" URI is ignored.
			if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) return;

			System.Diagnostics.Process.Start(uri.AbsoluteUri);
		}
	}
}
