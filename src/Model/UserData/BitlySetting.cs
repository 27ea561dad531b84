/*
 * Plain settings holder for a version, a login name and an API key.
 */
using System;

namespace WTwitter.Model.UserData
{
	public class BitlySetting
	{
		#region Propaties

		public string Version
		{
			get;
			set;
		}

		public string LoginName
		{
			get;
			set;
		}

		public string APIKey
		{
			get;
			set;
		}

		#endregion
	}
}
