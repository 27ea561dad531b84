/*
 * Builds and drives the main window. It turns the saved Option into timeline view models, one per
 * TimelineSetting, plus an "All" view fed by a MultiSourceTimeline that every created timeline
 * also joins. Initialize must run after construction. It adds the command buttons, builds the
 * shared id filter, verifies credentials with retries, then creates the timelines and starts
 * updates for those that can update. After the option dialog is confirmed, timelines are matched
 * to settings by display name to decide which to drop, which to add and which to reload. Each new
 * item view model is also registered in a shared cache.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Data;
using System.Windows.Input;
using WTwitter.Model;
using WTwitter.Model.Framework;
using WTwitter.Model.Twitter;
using WTwitter.Model.UserData;
using WTwitter.ViewModel.Utility;
using Filter = WTwitter.Model.Framework.Filter;
using WTwitter.Model.SearchTwitter;

namespace WTwitter.ViewModel
{
    public sealed class MainWindowViewModel : ClosableViewModelBase
    {
        #region Fields

        private Option _option;
        private AuthInfo _userInfo;
        private MultiSourceTimeline _allItemTimeline;
        private List<Filter> _commonFilter;

        private ObservableCollection<ImageButton> _commandButtons = new ObservableCollection<ImageButton>();
        private ObservableCollection<TimelineViewModel> _timelines = new ObservableCollection<TimelineViewModel>();
        private CollectionViewSource _timelinesViewSource;
        private StatusBarViewModel _statusbar;

        #endregion

        #region Constructor&Initializer

        public MainWindowViewModel(Option option)
            : base(string.Format("{0} version {1}", AppInfo.AppName, AppInfo.Version))
        {
            _option = option;
            _userInfo = option.UserInfo;
            _allItemTimeline = new MultiSourceTimeline(_userInfo);
            _statusbar = new StatusBarViewModel(this);
            _timelinesViewSource = new CollectionViewSource();
            // The view reaches the timelines through this CollectionViewSource, which wraps the
            // same collection.
            _timelinesViewSource.Source = _timelines;
        }

        public bool Initialize()
        {
            foreach (var button in new[] {
                new ImageButton("投稿", ShowSubmitPanelCommand, System.Windows.Application.Current.FindResource("SubmitImage") as System.Windows.Media.Imaging.BitmapImage),
                new ImageButton("設定",OptionDialogCommand, System.Windows.Application.Current.FindResource("SettingImage") as System.Windows.Media.Imaging.BitmapImage),})
            {
                _commandButtons.Add(button);
            }
            // This must come before any timeline is created, because every timeline view model
            // receives this same filter list.
            _commonFilter = CreateFrom(_option.Filters);

            {
                var success = false;
                // Credentials are tried up to six times, i running from 0 through 5, with a 100 ms
                // pause after each WebException. Other exceptions are not caught. If every try
                // fails, Initialize returns false without creating any timelines.
                for (var i = 0; i <= 5; i++)
                {
                    success = true;
                    try
                    {
                        OnAuthInfoChanged();
                    }
                    catch (System.Net.WebException)
                    {
                        success = false;
                        System.Threading.Thread.Sleep(100);
                    }
                    if (success) break;
                }
                if (!success)
                {
                    return false;
                }
            }

            {
                // The All view wraps the merged timeline and starts with no items. It is added
                // first, so it is the first entry in Timelines.
                var allTimeline = TimelineViewModel.GetAllTimelineViewModel(
                    "All", _option.UserInfo, this._allItemTimeline, Enumerable.Empty<TimelineItemViewModel>(), _commonFilter);
                Timelines.Add(allTimeline);
                foreach (var setting in _option.TimelineSettings)
                    OnNewTimelineSettingAdded(setting);
                return true;
            }
        }

        #endregion

        #region Commands

        #region Close

        private RelayCommand _closeCommand;
        public ICommand CloseCommand
        {
            get { return _closeCommand ?? (_closeCommand = new RelayCommand(param => { Close(); })); }
        }

        #endregion

        #region Option

        private RelayCommand _optionDialogCommand;
        public ICommand OptionDialogCommand
        {
            get
            {
                if (_optionDialogCommand == null)
                {
                    _optionDialogCommand = new RelayCommand(OpenOptionDialog);
                }
                return _optionDialogCommand;
            }
        }

        public void OpenOptionDialog(object parameter)
        {
            var optionViewModel = new OptionViewModel(_option);
            var dialog = new View.OptionDialog(optionViewModel);
            var result = dialog.ShowDialog();
            if (result == true)
            {
                // Credentials are checked again unless the account has never been verified.
                if (_option.UserInfo.AuthState != AuthState.NeverVerified) OnAuthInfoChanged();

                // Views whose display name matches no setting name are detached, dropped from the
                // merged source and removed, while the All view is kept by its name. For example,
                // with settings Home and Search and views All, Home and Mentions, only Mentions is
                // removed.
                var timelineToRemove = this.Timelines.Where(timeline => _option.TimelineSettings.Any(setting => setting.Name == timeline.DisplayName) == false && timeline.DisplayName != "All").ToList();
                foreach (var timeline in timelineToRemove)
                {
                    timeline.Detach();
                    _allItemTimeline.RemoveTimeline(timeline.SourceTimeline);
                    Timelines.Remove(timeline);
                }
                // Each setting with no view of the same name gets a new view, which
                // OnNewTimelineSettingAdded already updates and starts.
                var settingToAdd = _option.TimelineSettings.Where(setting => this.Timelines.Any(timeline => timeline.DisplayName == setting.Name) == false).ToList();
                foreach (var setting in settingToAdd)
                    OnNewTimelineSettingAdded(setting);
                // Views created just above are skipped because they have already started. Every
                // other view, All included, reloads, and any that can update but is not
                // auto-updating is updated and starts auto-updating.
                var timelineAfterList = this.Timelines.Where(timeline => settingToAdd.Any(item => item.Name == timeline.DisplayName)==false).ToList();
                foreach (var timeline in timelineAfterList)
                {
                    timeline.Reload();
                    if (timeline.IsUpdatable && !timeline.IsAutoUpdating)
                    {
                        timeline.Update();
                        timeline.StartAutoUpdate();
                    }
                }
            }
        }
        #endregion

        #region Utility Commands

        private RelayCommand _showSubmitPanelCommand;
        public ICommand ShowSubmitPanelCommand
        {
            get
            {
                if (_showSubmitPanelCommand == null)
                {
                    _showSubmitPanelCommand = new RelayCommand(ShowSubmitPanel);
                }
                return _showSubmitPanelCommand;
            }
        }

        private void ShowSubmitPanel(object parameter)
        {
            var panel = new SubmitPanelViewModel(_userInfo);
            Utility.ViewConnector.Instance.Show(panel);
        }

        #endregion

        #endregion

        #region VM Initializers

        private void OnAuthInfoChanged()
        {
            // Follower and following ids are loaded only after verification succeeds. The user is
            // read as TwitterUser to reach its id-loading methods.
            if (_option.UserInfo.VerifyCredential())
            {
                var user = _option.UserInfo.User as TwitterUser;
                user.LoadFollowersIds(_option.UserInfo);
                user.LoadFollowingIds(_option.UserInfo);
            }
        }

        private void OnNewTimelineSettingAdded(TimelineSetting setting)
        {
            var viewModel = this.CreateFrom(setting, _commonFilter);
            // Every item view model added to this timeline's collection is also put into the
            // shared TimelineItemVMCache. Removals are not mirrored there.
            viewModel.AllItems.CollectionChanged+=(sender,e) => {
                if (e.NewItems != null && e.NewItems.Count > 0)
                {
                    foreach (var item in e.NewItems)
                    {
                        TimelineItemVMCache.Instance.Add(item as TimelineItemViewModel);
                    }
                }
            };
            Timelines.Add(viewModel);
            if (viewModel.IsUpdatable)
            {
                viewModel.Update();
                viewModel.StartAutoUpdate();
            }
        }

        private TimelineViewModel CreateFrom(TimelineSetting setting, List<Filter> filters)
        {
            IItemsReader reader;
            Timeline timeline;
            // Normal and direct-message settings both use TwitterTimeline and differ only in the
            // item reader. Search uses the plain Timeline with a search reader. Any other type
            // throws.
            switch (setting.TimelineType)
            {
                case TimelineSetting.Type.Normal:
                    reader = new TwitterItemsReader();
                    timeline = new TwitterTimeline(setting, reader, _userInfo);
                    break;
                case TimelineSetting.Type.DirectMessage:
                    reader = new WTwitter.Model.Twitter.Json.DirectMessageReader();
                    timeline = new TwitterTimeline(setting, reader, _userInfo);
                    break;
                case TimelineSetting.Type.Search:
                    reader = new SearchTwitterItemsReader();
                    timeline = new Timeline(setting, reader, _userInfo);
                    break;
                default:
                    throw new Exception("Settingのフォーマットが正しくありません");
            }
            // Every source timeline joins the merged timeline here, which is what fills the All
            // view.
            _allItemTimeline.AddTimeline(timeline);
            return new TimelineViewModel(setting, _userInfo, timeline, filters);
        }

        private List<Filter> CreateFrom(IEnumerable<FilterSetting> settings)
        {
            var filters = new List<Filter>();
            foreach (var setting in settings)
            {
                // Id entries are added to the shared NgFilterById.Common, so the returned list
                // always holds just that one filter whatever the settings contain. A Text target
                // throws.
                switch (setting.Target)
                {
                    case FilterTargetType.Id:
                        foreach (var item in setting.ngList)
                            Model.Filters.NgFilterById.Common.AddNg(item);
                        break;
                    case FilterTargetType.Text:
                        throw new NotImplementedException();
                }
            }
            filters.Add(Model.Filters.NgFilterById.Common);
            return filters;

        }

        #endregion

        #region View Support

        public ObservableCollection<TimelineViewModel> Timelines { get { return _timelines; } }
        public ObservableCollection<ImageButton> CommandButtons { get { return _commandButtons; } }
        public StatusBarViewModel StatusBar { get { return _statusbar; } }
        public CollectionViewSource TimelinesViewSource { get { return _timelinesViewSource; } }

        #endregion
    }
}
