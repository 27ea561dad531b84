/*
 * Drives the settings dialog over one Option object, which it edits in place. BeginEdit must run
 * before CancelEdit, because it builds the restore action that CancelEdit calls; until then
 * _restore is null. OAuth sign-in spans several calls: OpenAuthorizePageCommand fetches a request
 * token and opens its page, the user types the PIN into Verifier, and CommitEdit trades both for
 * an access token. The timeline commands hand the selected template or setting to Option and are
 * enabled only while something is selected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Windows.Input;
using OAuthLib;
using WTwitter.Model.Framework;
using WTwitter.Model.Twitter;
using WTwitter.Model.UserData;
using WTwitter.ViewModel.Utility;

namespace WTwitter.ViewModel
{
	/// <summary>
	/// 設定ダイアログのViewModel。Optionを直接編集し、CancelEditでBeginEditのときの状態に戻す
	/// </summary>
	public sealed class OptionViewModel : ViewModelBase
	{
		public OptionViewModel(Option option)
			: base("設定")
		{
			_option = option;
		}

		#region Account

		/// <summary>ユーザー情報</summary>
		public AuthInfo UserInfo
		{
			get { return _option.UserInfo; }
		}

		/// <summary>認証ページに表示されたPIN</summary>
		public string Verifier
		{
			get { return _verifier; }
			set
			{
				if (_verifier != value)
				{
					_verifier = value;
					OnPropertyChanged("Verifier");
				}
			}
		}

		/// <summary>認証ページのURL。ブラウザが開かないときのために表示もする</summary>
		public string AuthorizeUrl
		{
			get { return _authorizeUrl; }
			private set
			{
				_authorizeUrl = value;
				OnPropertyChanged("AuthorizeUrl");
			}
		}

		/// <summary>
		/// リクエストトークンを取得し、認証ページをブラウザで開く
		/// </summary>
		public ICommand OpenAuthorizePageCommand
		{
			get
			{
				// Each command is built on its first read and cached in its field, so every
				// binding that reads the property gets the same object.
				return _openAuthorizePageCommand ?? (_openAuthorizePageCommand = new RelayCommand(param =>
				{
					// The token stays in _requestToken for CommitEdit. Running the command again
					// replaces it, so CommitEdit always pairs the PIN with the newest token.
					_requestToken = NewConsumer().GetRequestToken(OAuthData.RequestTokenURL, OAuthData.AuthorizationRealm);
					AuthorizeUrl = OAuthData.AuthorizeURL + "?oauth_token=" + Uri.EscapeDataString(_requestToken.TokenValue);
					CommonCommands.OpenByBrowser.Execute(AuthorizeUrl);
				}));
			}
		}

		#endregion

		#region Timelines

		/// <summary>タイムライン設定のひな形</summary>
		public IEnumerable<TimelineSettingTemplate> TimelineTemplates
		{
			get { return TimelineSettingTemplate.Templates; }
		}

		public TimelineSettingTemplate SelectedTemplate
		{
			get { return _selectedTemplate; }
			set
			{
				if (_selectedTemplate != value)
				{
					_selectedTemplate = value;
					OnPropertyChanged("SelectedTemplate");
				}
			}
		}

		/// <summary>タイムラインの設定</summary>
		public ObservableCollection<TimelineSetting> TimelineSettings
		{
			get { return _option.TimelineSettings; }
		}

		public TimelineSetting SelectedTimeline
		{
			get { return _selectedTimeline; }
			set
			{
				if (_selectedTimeline != value)
				{
					_selectedTimeline = value;
					OnPropertyChanged("SelectedTimeline");
				}
			}
		}

		public ICommand AddTimelineCommand
		{
			// Until a template is picked, CanExecute is false and a bound button stays disabled,
			// so the view does not run the add with a null template.
			get { return _addTimelineCommand ?? (_addTimelineCommand = new RelayCommand(param => _option.AddTimeline(SelectedTemplate), param => SelectedTemplate != null)); }
		}

		public ICommand RemoveTimelineCommand
		{
			get { return _removeTimelineCommand ?? (_removeTimelineCommand = new RelayCommand(param => _option.RemoveTimeline(SelectedTimeline), param => SelectedTimeline != null)); }
		}

		public ICommand UpTimelineCommand
		{
			get { return _upTimelineCommand ?? (_upTimelineCommand = new RelayCommand(param => _option.UpTimelineOrder(SelectedTimeline), param => SelectedTimeline != null)); }
		}

		public ICommand DownTimelineCommand
		{
			get { return _downTimelineCommand ?? (_downTimelineCommand = new RelayCommand(param => _option.DownTimelineOrder(SelectedTimeline), param => SelectedTimeline != null)); }
		}

		#endregion

		#region Edit

		/// <summary>
		/// 編集を開始する。CancelEditのためにアカウントとタイムラインを覚えておく
		/// </summary>
		public void BeginEdit()
		{
			// The snapshot copies the account fields and the list of setting objects, but not the
			// objects themselves. Remember captures each object's editable values, so the restore
			// can both bring the list back and undo edits made to those same objects.
			var info = UserInfo;
			var userName = info.UserName;
			var password = info.Password;
			var isUseOAuth = info.IsUseOAuth;
			// ToList makes a separate list, so later adds, removals and moves on TimelineSettings
			// leave the saved order untouched.
			var settings = TimelineSettings.ToList();
			var restoreSettings = settings.Select(setting => Remember(setting)).ToList();
			_restore = () =>
			{
				info.UserName = userName;
				info.Password = password;
				info.IsUseOAuth = isUseOAuth;
				// Example: with A, B before the edit, removing A and adding C leaves B, C. The
				// restore clears that list, adds A and B back (dropping C), then resets their
				// fields.
				TimelineSettings.Clear();
				foreach (var setting in settings) TimelineSettings.Add(setting);
				restoreSettings.ForEach(restore => restore());
			};
		}

		/// <summary>
		/// 編集を確定する。OAuth認証を使いPINが入力されていれば、アクセストークンを取得して
		/// Option.Saveが保存するところに置く。取得できなければMessageで知らせ、トークンは元のまま
		/// </summary>
		public void CommitEdit()
		{
			// The exchange runs only when OAuth is chosen, a PIN is typed and a request token has
			// been fetched; otherwise commit changes nothing.
			if (UserInfo.IsUseOAuth && !string.IsNullOrEmpty(Verifier) && _requestToken != null)
			{
				try
				{
					_option.AccessTokenTmp = NewConsumer().GetAccessToken(_requestToken, Verifier, OAuthData.AccessTokenURL, OAuthData.AuthorizationRealm);
				}
				catch (WebException e)
				{
					Message.Add(EventType.Error, "アクセストークンの取得に失敗しました", e.Message);
					// On failure the request token and PIN are kept, so the user can commit again
					// without reopening the page.
					return;
				}
				// Clearing both after success stops a later commit from trading the same request
				// token again.
				_requestToken = null;
				Verifier = "";
			}
		}

		/// <summary>
		/// 編集を取り消し、BeginEditのときの状態に戻す
		/// </summary>
		public void CancelEdit()
		{
			_restore();
		}

		/// <summary>
		/// 設定を保存する
		/// </summary>
		public void Save()
		{
			_option.Save();
		}

		private static Consumer NewConsumer()
		{
			return new Consumer(OAuthData.ConsumerKey, OAuthData.ConsumerSecret);
		}

		/// <summary>
		/// Captures the name and update interval, plus the search text and the Japanese-only flag
		/// for a SearchTimelineSetting. It returns an action that writes these back into the same
		/// object. Fields it does not capture, such as Url or StartupReadCount, keep any edit
		/// through CancelEdit.
		/// </summary>
		private static Action Remember(TimelineSetting setting)
		{
			var name = setting.Name;
			var updateInterval = setting.UpdateInterval;
			var search = setting as SearchTimelineSetting;
			var searchText = search == null ? null : search.SearchText;
			var isJapaneseOnly = search != null && search.IsJapaneseOnly;
			return () =>
			{
				setting.Name = name;
				setting.UpdateInterval = updateInterval;
				if (search == null) return;
				search.SearchText = searchText;
				search.IsJapaneseOnly = isJapaneseOnly;
			};
		}

		#endregion

		#region Private Fields

		private Option _option;
		private string _verifier;
		private string _authorizeUrl;
		private RequestToken _requestToken;
		private TimelineSettingTemplate _selectedTemplate;
		private TimelineSetting _selectedTimeline;
		private Action _restore;
		private RelayCommand _openAuthorizePageCommand;
		private RelayCommand _addTimelineCommand;
		private RelayCommand _removeTimelineCommand;
		private RelayCommand _upTimelineCommand;
		private RelayCommand _downTimelineCommand;

		#endregion
	}
}
