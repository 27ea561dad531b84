/*
 * Application-wide constants plus values resolved once when AppInfo is first used: the directory
 * of the running assembly, a window icon loaded from under that directory, and a list of
 * referenced libraries with what each is used for.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace WTwitter
{
	/// <summary>
	/// One referenced library, given as a name, a web address and what it is used for.
	/// </summary>
	class RefLib
	{
		public RefLib(string name, string url, string useFor)
		{
			Name = name;
			Url = url;
			UseFor = useFor;
		}
		public string Name
		{
			get;
			set;
		}
		public string Url
		{
			get;
			set;
		}
		public string UseFor
		{
			get;
			set;
		}
	}

	class AppInfo
	{
		#region Consts

		public const string AppName = "すとれおじさん";
		public const string Version = "β 0.04";
		public const string Copyright = "Copyright ©  2010 welnovo";
		public const string Url = "http://wtwitter.codeplex.com/";

		#endregion

		#region Static Propaties

		public static string BaseUri
		{
			get;
			private set;
		}

		public static ImageSource AppIcon
		{
			get;
			private set;
		}

		#endregion

		#region .ctor

		static AppInfo()
		{
			BaseUri = Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName;
			// The icon path is built from BaseUri, so BaseUri must be assigned first; any
			// exception thrown here surfaces as a TypeInitializationException on first use of
			// AppInfo.
			AppIcon = BitmapFrame.Create(new Uri(BaseUri + @"\Skins\Default\icons\32x32\chess.png"));
			RefLibs = new RefLib[]
				{
						new RefLib("OAuthLib", "http://oauthlib.codeplex.com/", "OAuth認証"),
						new RefLib("DryIcons", "http://dryicons.com/", "アイコン"),
				};
		}

		#endregion

		#region static Fields
		
		public static RefLib[] RefLibs;

		#endregion
	}
}
