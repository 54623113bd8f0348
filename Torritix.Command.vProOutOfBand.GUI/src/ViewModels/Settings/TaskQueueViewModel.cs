/*
 * Holds the task-queue settings page: a history limit plus an auto-refresh switch and period,
 * where each numeric value has read-only minimum and maximum bounds. Initialize is called by the
 * constructor and reads all seven values from a new Core TaskQueue settings object. Save writes
 * back only the three user-editable values through another new instance. Every property setter
 * raises PropertyChanged, which the hosting settings view model listens to so it can mark this
 * page as changed.
 */
namespace Torritix.Command.vProOutOfBand.GUI.ViewModels.Settings
{
    public class TaskQueueViewModel : SettingPageViewModel
    {
        #region Fields
        private int _historyLimit;
        private int _historyLimitMinimum;
        private int _historyLimitMaximum;

        private bool _refreshTaskQueueAutomatically;
        private int _autoRefreshPeriod;
        private int _autoRefreshPeriodMinimum;
        private int _autoRefreshPeriodMaximum;
        #endregion

        #region Constructor
        public TaskQueueViewModel()
        {
            Initialize();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Bounds are assigned before the value they limit, so PropertyChanged for the minimum and
        /// maximum is raised ahead of the value's own. When the host is already subscribed, every
        /// assignment here raises an event and so marks the page changed again.
        /// </summary>
        public override void Initialize()
        {
            Torritix.Command.vProOutOfBand.Core.Settings.TaskQueue settings = new Core.Settings.TaskQueue();
            AutoRefreshPeriodMinimum = settings.AutoRefreshPeriodMinimum;
            AutoRefreshPeriodMaximum = settings.AutoRefreshPeriodMaximum;
            AutoRefreshPeriod = settings.AutoRefreshPeriod;
            HistoryLimitMaximum = settings.TaskQueueLimitMaximum;
            HistoryLimitMinimum = settings.TaskQueueLimitMinimum;
            HistoryLimit = settings.TaskQueueLimit;
            RefreshTaskQueueAutomatically = settings.IsAutoRefreshEnabled;
        }

        public override void Save()
        {
            Torritix.Command.vProOutOfBand.Core.Settings.TaskQueue settings = new Core.Settings.TaskQueue();
            settings.Save(this.HistoryLimit, this.RefreshTaskQueueAutomatically, this.AutoRefreshPeriod);
        }
        #endregion

        #region Properties
        public int HistoryLimit
        {
            get { return _historyLimit; }
            set
            {
                _historyLimit = value;
                RaisePropertyChanged(() => HistoryLimit);
            }
        }

        public int HistoryLimitMinimum
        {
            get { return _historyLimitMinimum; }
            // The bounds have private setters, and only Initialize sets them, from the settings
            // object.
            private set { _historyLimitMinimum = value; RaisePropertyChanged(() => HistoryLimitMinimum); }
        }

        public int HistoryLimitMaximum
        {
            get { return _historyLimitMaximum; }
            private set { _historyLimitMaximum = value; RaisePropertyChanged(() => HistoryLimitMaximum); }
        }

        public bool RefreshTaskQueueAutomatically
        {
            get { return _refreshTaskQueueAutomatically; }
            set { _refreshTaskQueueAutomatically = value; RaisePropertyChanged(() => RefreshTaskQueueAutomatically); }
        }

        public int AutoRefreshPeriod
        {
            get { return _autoRefreshPeriod; }
            set { _autoRefreshPeriod = value; RaisePropertyChanged(() => AutoRefreshPeriod); }
        }

        public int AutoRefreshPeriodMinimum
        {
            get { return _autoRefreshPeriodMinimum; }
            private set { _autoRefreshPeriodMinimum = value; RaisePropertyChanged(() => AutoRefreshPeriodMinimum); }
        }

        public int AutoRefreshPeriodMaximum
        {
            get { return _autoRefreshPeriodMaximum; }
            private set { _autoRefreshPeriodMaximum = value; RaisePropertyChanged(() => AutoRefreshPeriodMaximum); }
        }

        /// <summary>
        /// Always false, so this page never blocks the host's save command.
        /// </summary>
        public override bool HasErrors
        {
            get
            {
                return false;
            }
        }
        #endregion
    }
}
