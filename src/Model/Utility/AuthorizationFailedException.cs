/*
 * Exception raised to signal an authentication failure, carrying only a message.
 */
using System;

namespace WTwitter.Model.Utility
{
	/// <summary>
	/// 認証失敗を通知する例外
	/// </summary>
	public class AuthorizationFailedException : Exception
	{
		public AuthorizationFailedException(string message)
			:base(message)
		{
		}
	}
}
