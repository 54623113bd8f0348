/*
 * Backs the logging settings page. It loads the current log level and log folder from LogSettings,
 * lets the user pick a level from three options and a folder through a folder browser, and writes
 * both back on Save. _isDirty records an unsaved folder choice. While it is set, opening the log
 * folder is disabled, because that command opens the location LogSettings currently holds rather
 * than the edited LoggingPath.
 */
using System;
using System.Collections.Generic;
using Torritix.Clarity.Controls;
using Torritix.Clarity.MVVM;
using Torritix.Command.vProOutOfBand.Core.Settings;
using System.Windows.Input;
using Torritix.CommonFramework.Logging;

namespace Torritix.Command.vProOutOfBand.GUI.ViewModels.Settings
{
    public class LoggingViewModel : SettingPageViewModel
    {
        #region Constructor

        public LoggingViewModel()
        {
            Initialize();
        }

        /// <summary>
        /// The property setters do not mark the page dirty. _isDirty is cleared last, so a reload
        /// discards any pending folder choice.
        /// </summary>
        public override void Initialize()
        {
            var LclLogSets = new LogSettings();
            LoggingLevel = LclLogSets.GetCurrentLogLevel();
            LoggingPath = LclLogSets.GetCurrentLogLocation();
            _isDirty = false;
        }

        /// <summary>
        /// Always false, so this page never reports validation errors.
        /// </summary>
        public override bool HasErrors { get { return false; } }

        #endregion

        #region Properties

        /// <summary>
        /// Set only by a confirmed folder choice in DoBrowse. A change of level leaves it false.
        /// </summary>
        private bool _isDirty;
        private LogLevelEnum _loggingLevel;
        public LogLevelEnum LoggingLevel
        {
            get { return _loggingLevel; }
            set
            {
                _loggingLevel = value;
                RaisePropertyChanged(() => LoggingLevel);
            }
        }

        private List<LogLevelEnum> _logLevelOptions = null;
        public List<LogLevelEnum> LoggingLevelOptions
        {
            get
            {
                // Built once, so callers always see the same list in the order None, Production,
                // Verbose.
                if (_logLevelOptions == null)
                {
                    _logLevelOptions = new List<LogLevelEnum>();
                    _logLevelOptions.Add(LogLevelEnum.None);
                    _logLevelOptions.Add(LogLevelEnum.Production);
                    _logLevelOptions.Add(LogLevelEnum.Verbose);
                }
                return _logLevelOptions;
            }
        }

        private String _logPath;
        public String LoggingPath
        {
            get { return _logPath; }
            set
            {
                _logPath = value;
                RaisePropertyChanged(() => LoggingPath);
            }
        }

        #endregion

        #region Action Commands

        private DelegateCommand<Torritix_Window> _browseCmd = null;
        public ICommand BrowseCommand 
        { 
            get 
            {
                if (_browseCmd == null)
                {
                    _browseCmd = new DelegateCommand<Torritix_Window>(DoBrowse, CanBrowse);
                }
                return _browseCmd;
            } 
        }

        private bool CanBrowse(Torritix_Window owner) { return true; }

        private void DoBrowse(Torritix_Window owner)
        {
            // Without an owner window nothing happens, and no dialog is shown.
            if (owner == null)
            {
                return;
            }
            // The owner stays shaded while the dialog is open and is unshaded after it closes,
            // whether the choice was confirmed or cancelled.
            owner.ShadeDown();
            var FBD = new System.Windows.Forms.FolderBrowserDialog();
            FBD.ShowNewFolderButton = true;
            FBD.Description = App.LoadResource<String>("localLogLocation");
            // The dialog opens at the current path. Only OK changes LoggingPath and marks the page
            // dirty.
            FBD.SelectedPath = LoggingPath;
            var Res = FBD.ShowDialog();
            if (Res == System.Windows.Forms.DialogResult.OK)
            {
                LoggingPath = FBD.SelectedPath;
                _isDirty = true;
            }
            owner.ShadeUp();
        }

        private DelegateCommand _viewFolderCmd = null;
        public ICommand ViewFolderCommand
        {
            get
            {
                if (_viewFolderCmd == null) 
                {
                    _viewFolderCmd = new DelegateCommand(DoViewFolder, CanViewFolder);
                }
                return _viewFolderCmd;
            }
        }

        private bool CanViewFolder()
        {
            return !_isDirty;
        }

        private void DoViewFolder()
        {
            try
            {
                var LclLogSets = new LogSettings();
                LclLogSets.OpenCurrentLogLocationFolder();

            } catch (Exception ex) {
                MainViewModel.ApplicationError(ex, "GUI-SET-LVM1", ApplicationErrorType.Error, true);
            }
        }

        /// <summary>
        /// Both values are saved together, then the dirty flag is cleared so CanViewFolder returns
        /// true again.
        /// </summary>
        public override void Save()
        {
            var LclLogSets = new LogSettings();
            LclLogSets.Save(LoggingLevel, LoggingPath);
            _isDirty = false;
        }

        #endregion
   }
}
