/*
 * Shows a timeline as item view models behind a CollectionViewSource sorted newest first. Editable
 * timelines listen to ITimeline.TimelineRead. OnItemsAdded appends new items that pass every
 * persistent Filter and are not already present, and records their users in a grouped, sorted user
 * list. Adding a Filter prunes shown items, and removing one restores matching items from the
 * source timeline. The view-level user, keyword and age filters run again on View.Refresh, which
 * the filter setters and a one-minute timer trigger. A settings-driven timer calls Update once
 * StartAutoUpdate has started it, and Detach stops both timers and unhooks the filter events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Input;

using WTwitter.Model.Framework;
using WTwitter.Model.UserData;
using System.Collections.ObjectModel;
using System.Windows;
using WTwitter.ViewModel.Utility;

namespace WTwitter.ViewModel
{
	/// <summary>
	/// タイムラインを表すクラス
	/// </summary>
	public sealed class TimelineViewModel : ClosableViewModelBase
	{
		#region private field

		private ObservableCollection<TimelineItemViewModel> _allItems;
		private ITimeline _timeline;
		private CollectionViewSource _viewSource;

		private List<Filter> _filters;
		private bool _isLatestUpdateFailed;

		/// <summary>
		/// Auto-update timer. Its interval comes from the settings in minutes, and it only runs
		/// between StartAutoUpdate and StopAutoUpdate.
		/// </summary>
		private System.Windows.Threading.DispatcherTimer _timer = new System.Windows.Threading.DispatcherTimer();
		#endregion


		#region creator

		/// <summary>
		/// One-minute timer, started by the private constructor, that refreshes the items and the
		/// view so the age filter is applied again.
		/// </summary>
		private System.Windows.Threading.DispatcherTimer _itemsUpdateTimer = new System.Windows.Threading.DispatcherTimer();

		/// <summary>
		/// Users are grouped by FriendType through a converter, then sorted by FriendType and
		/// ScreenName.
		/// </summary>
		private System.Windows.Data.CollectionViewSource _allUsersViewSource = new CollectionViewSource();
		/// <summary>
		/// AllUsers(ソート済み)にバインドするソース
		/// </summary>
		public System.Windows.Data.CollectionViewSource AllUsersViewSource
		{
			get { return _allUsersViewSource; }
		}

		private ObservableCollection<UserViewModel> _allUsers = new ObservableCollection<UserViewModel>();
		public ObservableCollection<UserViewModel> AllUsers
		{
			get { return _allUsers; }
		}

		#region フィルタのためのデータバインドプロパティ

		private UserViewModel _selectedFilterUser;
		/// <summary>
		/// 選択済みのユーザー
		/// </summary>
		public UserViewModel SelectedFilterUser
		{
			get { return _selectedFilterUser; }
			set
			{
				if (_selectedFilterUser != value)
				{
					_selectedFilterUser = value;
					OnPropertyChanged("SelectedFilterUser");

					// Refresh runs the view's filter handlers again, so the list narrows to the
					// chosen user at once.
					ViewSource.View.Refresh();
				}
			}
		}

		private string _searchKeyword = "";

		public string SearchKeyword
		{
			get { return _searchKeyword; }
			set
			{
				if (_searchKeyword != value)
				{
					_searchKeyword = value;
					OnPropertyChanged("SearchKeyword");

					ViewSource.View.Refresh();
				}
			}
		}


		private WTwitter.Model.UserData.AuthInfo _authInfo;

		private ICommand _clearFilterCommand;
		public ICommand ClearFilterCommand
		{
			get
			{
				return this._clearFilterCommand ?? (this._clearFilterCommand = new RelayCommand(param =>
				{
					this.SelectedFilterUser = null;
					this.SearchKeyword = "";
				}));
			}
		}


		#endregion


		private static TimelineViewModel _allTimelineViewModel;
		/// <summary>
		/// AllTimelineViewModelのインスタンスを生成する
		/// </summary>
		public static TimelineViewModel GetAllTimelineViewModel(string displayName, AuthInfo info, ITimeline timeline, IEnumerable<TimelineItemViewModel> initialItems, List<Filter> filters)
		{
			// Each call replaces the static reference with a new instance. The previous instance
			// is not detached here.
			_allTimelineViewModel = new TimelineViewModel(displayName, info, timeline, initialItems, filters);
			return _allTimelineViewModel;
		}

		public ICommand RefleshCommand
		{
			get
			{
				return _refleshCommand ?? (_refleshCommand = new RelayCommand(param =>
				{
					ForceUpdate();
				}));
			}
		}

		RelayCommand _refleshCommand;








		private TimelineViewModel(string displayName, AuthInfo info, ITimeline timeline, IEnumerable<TimelineItemViewModel> initialItems, List<Filter> filters)
			: base(displayName)
		{
			// The initial items are copied as given and are not checked against the filters or for
			// duplicates.
			_allItems = new ObservableCollection<TimelineItemViewModel>(initialItems);

			_viewSource = new CollectionViewSource();
			_viewSource.Source = _allItems;
			// Each of the three handlers only ever sets Accepted to false, so an item is shown
			// only if none of them rejects it.
			_viewSource.Filter += OnFilterByUser;
			_viewSource.Filter += OnFilterByKeyword;
			_viewSource.Filter += OnFilterByTime;

			_viewSource.SortDescriptions.Add(new SortDescription("CreatedAt", ListSortDirection.Descending));

			_authInfo = info;

			_timeline = timeline;
			_filters = filters;
			// Hooking every filter lets rules added or removed elsewhere apply here. Detach
			// removes these handlers.
			_filters.ForEach((filter) =>
			{
				filter.FilterAdded += OnFilterAdded;
				filter.FilterRemoved += OnFilterRemoved;
			});

			_allUsersViewSource.Source = _allUsers;
			_allUsersViewSource.GroupDescriptions.Add(new PropertyGroupDescription("FriendType", new FriendTypeToCategoryStringConverter()));
			_allUsersViewSource.SortDescriptions.Add(new SortDescription("FriendType", ListSortDirection.Ascending));
			_allUsersViewSource.SortDescriptions.Add(new SortDescription("ScreenName", ListSortDirection.Ascending));


			//item登録イベント
			_timeline.TimelineRead += this.OnItemsAdded;

			_itemsUpdateTimer.Interval = TimeSpan.FromMinutes(1);

			// After updating each item, the refresh lets OnFilterByTime compare against the
			// current time again.
			_itemsUpdateTimer.Tick += delegate
			{
				foreach (var item in AllItems)
				{
					item.Update();
				}

				this.ViewSource.View.Refresh();
			};

			_itemsUpdateTimer.Start();
		}


		/// <summary>
		/// コンストラクタ
		/// </summary>
		public TimelineViewModel(TimelineSetting setting, AuthInfo info, ITimeline timeline, IEnumerable<TimelineItemViewModel> initialItems, List<Filter> filters)
			: this(setting.Name, info, timeline, initialItems, filters)
		{
			this.SettingInfo = setting;

			_timer.Tick += OnUpdateTimerTicked;
			// An interval of zero or less leaves the timer's default interval. The timer is not
			// started here in any case.
			if (setting.UpdateInterval > 0)
			{
				// The arguments are days, hours, minutes and seconds, so a setting of 5 gives a 5
				// minute interval.
				_timer.Interval = new TimeSpan(0, 0, setting.UpdateInterval, 0);
			}
		}
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public TimelineViewModel(TimelineSetting setting, AuthInfo info, ITimeline timeline, List<Filter> filters)
			: this(setting, info, timeline, Enumerable.Empty<TimelineItemViewModel>(), filters)
		{
		}

		/// <summary>
		/// 読み込み専用のタイムラインを作成するコンストラクタ
		/// </summary>
		public TimelineViewModel(string displayName, IEnumerable<TimelineItemViewModel> initialItems)
			: this(displayName, initialItems, ListSortDirection.Descending)
		{
		}
		/// <summary>
		/// 読み込み専用のタイムラインを作成するコンストラクタ
		/// </summary>
		public TimelineViewModel(string displayName, IEnumerable<TimelineItemViewModel> initialItems, ListSortDirection sortDirection)
			: base(displayName)
		{
			_allItems = new ObservableCollection<TimelineItemViewModel>(initialItems);

			_viewSource = new CollectionViewSource();
			_viewSource.Source = _allItems;
			_viewSource.SortDescriptions.Add(new SortDescription("CreatedAt", sortDirection));

			// With no source timeline, Update and ForceUpdate return at once. No filters, handlers
			// or user list are attached.
			_timeline = null;
			IsReadOnly = true;
		}


		#endregion



		#region Properties

		/// <summary>
		/// リストボックスにバインドするためのコレクション
		/// </summary>
		public ObservableCollection<TimelineItemViewModel> AllItems
		{
			get { return _allItems; }
		}

		/// <summary>
		/// リストボックスにバインドするためのCollectionViewSource
		/// </summary>
		public CollectionViewSource ViewSource
		{
			get { return _viewSource; }
		}

		/// <summary>
		/// 更新可能かどうかを取得する
		/// </summary>
		public bool IsUpdatable
		{
			get
			{
				if (_timeline == null) return true;

				return _timeline.IsUpdatable;
			}
		}
		/// <summary>
		/// 自動更新中かどうかを取得する
		/// </summary>
		public bool IsAutoUpdating
		{
			get { return _timer.IsEnabled; }
		}

		public bool IsLatestUpdateFailed
		{
			get { return _isLatestUpdateFailed; }
			private set
			{
				if (_isLatestUpdateFailed != value)
				{
					_isLatestUpdateFailed = value;
					OnPropertyChanged("IsLatestUpdateFailed");
				}
			}
		}

		public TimelineSetting SettingInfo { get; private set; }

		/// <summary>
		/// 元になったタイムライン
		/// </summary>
		public ITimeline SourceTimeline
		{
			get { return _timeline; }
		}

		/// <summary>
		/// 読み込み専用か
		/// </summary>
		public bool IsReadOnly { get; set; }


		#endregion


		private ICommand _showSubmitPanelCommand;
		public ICommand ShowSubmitPanelCommand
		{
			get
			{
				if (_showSubmitPanelCommand == null) _showSubmitPanelCommand = new RelayCommand(ShowSubmitPanel);

				return _showSubmitPanelCommand;
			}
		}
		private void ShowSubmitPanel(object parameter)
		{
			// The panel gets no target item, so it opens in tweet mode.
			var viewModel = new SubmitPanelViewModel(_authInfo);
			ViewConnector.Instance.Show(viewModel);
		}

		#region Public methods

		/// <summary>
		/// 強制的にフィルタを無視して更新
		/// </summary>
		public void ForceUpdate()
		{
			if (_timeline == null) return;

			Message.Add(EventType.Progress, String.Format("タイムライン({0})の取得開始", DisplayName));
			// Results arrive later through TimelineRead and are handled by OnItemsAdded.
			_timeline.ForceUpdate();
		}

		/// <summary>
		/// タイムラインの更新を行う
		/// </summary>
		public void Update()
		{
			if (_timeline == null) return;

			Message.Add(EventType.Progress, String.Format("タイムライン({0})の取得開始", DisplayName));
			_timeline.UpdateAsync();
		}

		/// <summary>
		/// タイムラインを再読込する
		/// </summary>
		public void Reload()
		{
			// Only timelines built from a TimelineSetting can reload.
			if (SettingInfo == null) return;

			DisplayName = SettingInfo.Name;
			// Minutes is the minutes component (0-59), not the total. A 60 minute interval reads
			// as 0, so a setting of 60 compares unequal and reassigns the same interval.
			if (_timer.Interval.Minutes != SettingInfo.UpdateInterval)
			{
				if (SettingInfo.UpdateInterval > 0)
				{
					_timer.Interval = TimeSpan.FromMinutes(SettingInfo.UpdateInterval);
				}
				else
				{
					// A setting of zero or less stops auto-update and leaves the interval as it
					// was.
					StopAutoUpdate();
				}
			}
		}

		/// <summary>
		/// 自動更新を開始する
		/// </summary>
		public void StartAutoUpdate()
		{
			_timer.Start();
		}
		/// <summary>
		/// 自動更新を停止する
		/// </summary>
		public void StopAutoUpdate()
		{
			_timer.Stop();
		}

		/// <summary>
		/// 取り除かれたタイムラインのタイマをすべて止め、フィルタのイベントを外す
		/// </summary>
		public void Detach()
		{
			StopAutoUpdate();
			_itemsUpdateTimer.Stop();
			_filters.ForEach((filter) =>
			{
				filter.FilterAdded -= OnFilterAdded;
				filter.FilterRemoved -= OnFilterRemoved;
			});
		}

		#endregion




		#region Event handlers

		/// <summary>
		/// 更新タイマのイベント
		/// </summary>
		private void OnUpdateTimerTicked(object sender, EventArgs e)
		{
			this.Update();
		}

		private void OnItemsAdded(object sender, ReadTimelineEventArgs e)
		{
			switch (e.ResultType)
			{
				case TimelineReadResult.ReadNewItems:

					foreach (var item in e.NewItems)
					{
						// An item is added only if every persistent filter accepts it and no shown
						// view model wraps an equal item. This drops items repeated across
						// overlapping reads.
						if (CheckFilter(item) == true &&
							AllItems.Any((vm) =>
							{
								return vm.Item.Equals(item);
							}) == false)
						{
							AllItems.Add(new TimelineItemViewModel(item, _timeline.AuthInfo));
							// Users are recorded only for items actually added.
							AddUserIfNew(item.User);
						}
					}

					// The count is e.NewItems.Count, which includes items rejected above. Reading
					// 20 items of which 3 were already shown still reports 20.
					Message.Add(EventType.Progress, String.Format("タイムライン({0})の取得完了<新規{1}アイテム>", DisplayName, e.NewItems.Count));
					this.IsLatestUpdateFailed = false;
					break;
				case TimelineReadResult.NoNewItems:
					Message.Add(EventType.Progress, String.Format("タイムライン({0})の取得完了<新規無し>", DisplayName));
					this.IsLatestUpdateFailed = false;
					break;
				case TimelineReadResult.WebErrorOccurred:
					Message.Add(EventType.Progress, String.Format("タイムライン({0})の取得失敗", DisplayName));
					this.IsLatestUpdateFailed = true;
					break;
				case TimelineReadResult.UnexpectedErrorOccurred:
					// The details carry the error's message and stack trace.
					Message.Add(EventType.CriticalError, String.Format("タイムライン({0})の取得中に予期しない例外発生", DisplayName), e.Error.Message + Environment.NewLine + e.Error.StackTrace);
					this.IsLatestUpdateFailed = true;
					break;
				default:
					throw new InvalidOperationException();
			}
		}
		/// <summary>
		/// ユーザー一覧にまだ無いユーザーであれば追加
		/// </summary>
		private void AddUserIfNew(IUser user)
		{
			// Users are matched with IUser.Equals by a linear scan of the list.
			if (_allUsers.Any((item) => item.User.Equals(user)) == true) return;
			_allUsers.Add(new UserViewModel(user, _authInfo.User));
		}

		private void OnFilterAdded(object sender, EventArgs e)
		{
			var filter = sender as Filter;
			// The sender is the filter that changed. Only its rule is tested, because shown items
			// already passed the others.
			var removeTargets = from item in this._allItems
								where !filter.Judge(item.Item)
								select item;
			//AllItemsのIEnumerableから直接削除するとInvalidOperationException
			var targetsList = removeTargets.ToList();
			foreach (var item in targetsList)
			{
				_allItems.Remove(item);
			}
		}
		private void OnFilterRemoved(object sender, EventArgs e)
		{
			// Items in the source timeline that are not currently shown and that pass every filter
			// are appended. The view's sort then places them.
			var absentItems = from source in _timeline.AllItems
							  where !_allItems.Any((item) => source.Equals(item.Item))
							  select source;
			var addTargets = from item in absentItems
							 where CheckFilter(item)
							 select item;

			var targetsList = addTargets.ToList();
			foreach (var item in targetsList)
			{
				_allItems.Add(new TimelineItemViewModel(item, _timeline.AuthInfo));
			}
		}

		private void OnFilterByTime(object sender, FilterEventArgs e)
		{
			// Both tests use DateTime.Now at filtering time, so items drop out only when the view
			// refreshes, for example on the one-minute tick.
			var item = e.Item as TimelineItemViewModel;
			if (item.ShownToTimeline < DateTime.Now.AddMinutes(-30))
			{
				//方法に関わらず30分後には受付けない
				e.Accepted = false;
			}
			if (item.CreatedAt < DateTime.Now.AddDays(-14))
			{
				//過去2週間より前のポストは受け付けない
				e.Accepted = false;
			}
		}
		private void OnFilterByUser(object sender, FilterEventArgs e)
		{
			var item = e.Item as TimelineItemViewModel;
			// A null selection means no user filter.
			if (this.SelectedFilterUser != null &&
				item.User.Equals(SelectedFilterUser) == false)
			{
				e.Accepted = false;
			}
		}
		private void OnFilterByKeyword(object sender, FilterEventArgs e)
		{
			// An empty keyword shows everything. Matching is an ordinal, case-insensitive
			// substring test, so "wpf" matches "WPF".
			var item = e.Item as TimelineItemViewModel;
			// 無いと判定されるとき-1
			if (this.SearchKeyword != "" &&
				item.Text.IndexOf(SearchKeyword, StringComparison.OrdinalIgnoreCase) < 0)
			{
				e.Accepted = false;
			}
		}

		private bool CheckFilter(ITimelineItem target)
		{

			// Returns false if any filter rejects the item. An empty filter list accepts
			// everything.
			if (_filters.Any((filter) => !filter.Judge(target)))
			{
				return false;
			}
			return true;
		}

		#endregion

		public override string ToString()
		{
			return "Timeline: " + this.DisplayName;
		}
	}
}
