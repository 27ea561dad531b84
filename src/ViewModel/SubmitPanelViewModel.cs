/*
 * Composes and sends one post from a panel: a tweet, a reply, a retweet or a direct message. The
 * mode is chosen by the SetTextTo* methods, which also set the editing text and the panel title.
 * Submit and ShortenUrl do their network work on a BackgroundWorker. A shared IsBusy flag, set
 * under a lock, lets only one of them run at a time. Each completion handler clears the flag and
 * reports a status, and a successful post closes the panel. EditingText keeps TextLimitRemain in
 * step with a 140 character limit.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

using WTwitter.Model.UserData;
using WTwitter.Model.Twitter;
using System.Text.RegularExpressions;
using WTwitter.Model.Utility;
using System.ComponentModel;
using System.Collections.ObjectModel;
using WTwitter.Model.Twitter.Utility;
using WTwitter.Model.Framework;



namespace WTwitter.ViewModel
{
	public sealed class SubmitPanelViewModel : ClosableViewModelBase
	{

		//投稿モード
		enum SubmitMode
		{
			Tweet,
			Reply,
			ReTweet,
			DirectMessage,

		};

		private AuthInfo _userInfo;
		private ITimelineItem _replyTo;
		/// <summary>
		/// Starts as Tweet, the enum's zero value, so a panel sends a plain status until a
		/// SetTextTo* method changes the mode.
		/// </summary>
		private SubmitMode _mode;

		public SubmitPanelViewModel(AuthInfo info)
			: this(info, null, null)
		{
		}

		//データバインディング
		private string _editingText = "";
		public string EditingText
		{
			get { return _editingText; }
			set
			{
				if (_editingText != value)
				{
					_editingText = value;
					OnPropertyChanged("EditingText");
					//残り文字数は定数から編集中の文字数を引いて算出する
					TextLimitRemain = TextLengthLimit - EditingText.Length;
					// TextLimitRemain has no notifying setter, so this call is what updates its
					// bindings. The value is not clamped: 150 typed characters give -10.
					OnPropertyChanged("TextLimitRemain");
				}
			}
		}

		public ObservableCollection<UserViewModel> IdAutoCompleteChoice
		{
			get;
			private set;
		}
		public List<UserViewModel> UserListForAutoComplete
		{
			get;
			private set;
		}

		private string _statusMessage;
		public string StatusMessage
		{
			get { return _statusMessage; }
			set
			{
				if (_statusMessage != value)
				{
					_statusMessage = value;
					this.OnPropertyChanged("StatusMessage");
				}
			}
		}

		/// <summary>
		/// Shared by Submit and ShortenUrl. It is tested and set under _lockForIsBusy, so a second
		/// call made while work is running returns early with a status message.
		/// </summary>
		private bool IsBusy { get; set; }

		private readonly int TextLengthLimit = 140;
		public int TextLimitRemain { get; private set; }
		public TimelineViewModel Timeline { get; set; }

		//コマンド
		private ICommand _submitCommand;
		public ICommand SubmitCommand
		{
			// The can-execute check needs non-empty text and no running work.
			get { return this._submitCommand ?? (this._submitCommand = new RelayCommand(param => this.Submit(), param => CanSubmit)); }
		}
		private ICommand _shortenUrlCommand;
		public ICommand ShortenUrlCommand
		{
			get { return _shortenUrlCommand ?? (_shortenUrlCommand = new RelayCommand(param => ShortenUrl())); }
		}
		private object _lockForIsBusy = new object();

		private ICommand _replyCommand;
		public ICommand ReplyCommand
		{
			// Reply, retweet and direct message are enabled only when the panel was built with a
			// target item. The one-argument constructor passes null, so in that case they stay
			// disabled.
			get { return _replyCommand ?? (_replyCommand = new RelayCommand(param => SetTextToReply(), (param) => _replyTo != null)); }
		}

		private ICommand _reTweetCommand;
		public ICommand ReTweetCommand
		{
			get { return _reTweetCommand ?? (_reTweetCommand = new RelayCommand(param => SetTextToReTweet(), (param) => _replyTo != null)); }
		}

		private ICommand _directMessageCommand;
		public ICommand DirectMessageCommand
		{
			get { return _directMessageCommand ?? (_directMessageCommand = new RelayCommand(param => SetTextToMail(), (param) => _replyTo != null)); }
		}

		/// <param name="info">user authentication info</param>
		public SubmitPanelViewModel(AuthInfo info, ITimelineItem replyTo, TimelineViewModel referenceTimeline)
			: base("投稿")
		{
			this.Timeline = referenceTimeline;
			_userInfo = info;
			_replyTo = replyTo;
			this.TextLimitRemain = TextLengthLimit;
			IdAutoCompleteChoice = new System.Collections.ObjectModel.ObservableCollection<UserViewModel>();
			UserListForAutoComplete = new List<UserViewModel>();
		}

		public void Submit()
		{
			// Testing and setting the flag in one locked step keeps two quick calls from both
			// starting a post.
			lock (_lockForIsBusy)
			{
				if (IsBusy)
				{
					this.StatusMessage = "今は実行できません";
					return;
				}
				IsBusy = true;
			}

			var worker = new System.ComponentModel.BackgroundWorker();
			worker.DoWork += (sender, e) =>
			{
				try
				{
					this.StatusMessage = "投稿しています...";

					// Passes the send action, a success test on e.Result being non-null, the count
					// 5 and a 500 ms interval.
					WebUtility.TryMultiple(
						() =>
						{
							switch (this._mode)
							{
								case SubmitMode.Tweet:
									e.Result = StatusMethods.Update(this._editingText, _userInfo);
									break;
								case SubmitMode.Reply:
									e.Result = StatusMethods.Update(EditingText, _replyTo.Id, _userInfo);
									break;
								case SubmitMode.ReTweet:
									// A retweet is sent as an ordinary status update whose text
									// SetTextToReTweet already built.
									e.Result = StatusMethods.Update(EditingText, _userInfo);
									break;
								case SubmitMode.DirectMessage:
									// The recipient is the author of the item the panel was opened
									// for.
									e.Result = DirectMessageMethod.New(_replyTo.User.ScreenName, EditingText, _userInfo);
									break;
								default:
									throw new InvalidOperationException();
							}

						},
						() => e.Result != null,
						5,
						TimeSpan.FromMilliseconds(500));
				}
				catch (Exception ex)
				{
					// The exception is stored as the result, so the completion handler can tell
					// failure apart from a sent post.
					e.Result = ex;
				}
			};
			worker.RunWorkerCompleted += (sender, e) =>
			{
				lock (_lockForIsBusy)
				{
					// The flag is cleared before the outcome is reported, so another attempt can
					// start after a failure.
					IsBusy = false;
				}

				// A post that no try could send leaves no result, and fails too.
				if (e.Result == null || e.Result is Exception)
				{
					this.StatusMessage = "投稿に失敗しました";
				}
				else
				{
					this.StatusMessage = "投稿が完了しました";
					// The panel closes only on success, so after a failure the text stays
					// available for editing.
					this.Close();
				}
			};

			worker.RunWorkerAsync();
		}

		public bool CanSubmit
		{
			get { return _editingText.Length > 0 && !IsBusy; }
		}




		public void ShortenUrl()
		{
			var worker = new System.ComponentModel.BackgroundWorker();

			lock (_lockForIsBusy)
			{
				if (IsBusy)
				{
					this.StatusMessage = "今は実行できません";
					return;
				}
				IsBusy = true;
			}

			worker.DoWork += (sender, e) =>
			{
				try
				{
					this.StatusMessage = "URL短縮サービスにアクセスしています";
					// Every URL found in the text is shortened in turn. When the same link appears
					// twice, the first Replace changes both copies and the second pass finds
					// nothing left to replace.
					var regex = new Regex(RegexPatterns.UrlPattern);
					var matches = regex.Matches(EditingText);
					foreach (Match match in matches)
					{

						String shortenedUrl = BitlyUtility.Shorten(match.Value, Option.Instance.Bitly);
						// Writing through the property raises change notifications and recomputes
						// the remaining character count after each replacement.
						EditingText = EditingText.Replace(match.Value, shortenedUrl);
					}
				}
				catch (Exception ex)
				{
					// An exception from any URL ends the loop, and replacements already made stay
					// in the text.
					e.Result = ex;
				}
			};
			worker.RunWorkerCompleted += (sender, e) =>
			{
				lock (_lockForIsBusy)
				{
					IsBusy = false;
				}

				if (e.Result is Exception)
				{
					this.StatusMessage = "URL短縮に失敗しました";
				}
				else
				{
					this.StatusMessage = "URL短縮が完了しました";
				}
			};
			worker.RunWorkerAsync();
		}

		public bool CanShortenUrl
		{
			get { return !IsBusy; }
		}


		/// <summary>
		/// EditingTextにリプライ先のユーザ名を追加しリプライモードに
		/// </summary>
		public void SetTextToReply()
		{
			// Replaces any typed text with a mention prefix. For screen name "abc" the text
			// becomes "@abc " with a trailing space.
			EditingText = string.Format(@"@{0} ", _replyTo.User.ScreenName);
			this.DisplayName = String.Format("@{0}へ返信", _replyTo.User.ScreenName);
			_mode = SubmitMode.Reply;
		}
		/// <summary>
		/// EditingTextを空にしダイレクトメッセージモードに
		/// </summary>
		public void SetTextToMail()
		{
			// Clears the text, because Submit sends the recipient separately from the body.
			this.EditingText = "";
			this.DisplayName = String.Format("@{0}へダイレクトメッセージ", _replyTo.User.ScreenName);
			_mode = SubmitMode.DirectMessage;
		}
		public void SetTextToReTweet()
		{
			// For user "abc" with text "hi" this gives "RT @abc: hi". A long original can push
			// TextLimitRemain below zero.
			EditingText = String.Format("RT @{0}: {1}", _replyTo.User.ScreenName, _replyTo.Text);
			this.DisplayName = String.Format("@{0}の発言をReTeweet", _replyTo.User.ScreenName);
			_mode = SubmitMode.ReTweet;
		}



		public override string ToString()
		{
			return "SubmitPanelViewModel";
		}
	}

}
