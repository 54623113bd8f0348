/*
 * Holds a task's scheduling choice, run now or run at a chosen moment, together with a task
 * description. RunNow and RunAt are kept mutually exclusive. The combined RunAtDateTime is kept in
 * step with the separate RunAtDate and RunAtTime values through the _syncDateTime guard, which
 * stops the setters from writing back into each other. Changes to the choice, the combined moment
 * and the description raise OnSelectionChanged so listeners can re-evaluate.
 */
using System;
using Torritix.Clarity.MVVM;

namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    public class ScheduleViewModel : ViewModel
    {
        #region Constructor

        #endregion

        #region Events

        public event EventHandler OnSelectionChanged;
        /// <summary>
        /// Exceptions thrown by handlers are caught here and reported through
        /// MainViewModel.ApplicationError instead of reaching the setter that raised the event.
        /// </summary>
        private void SelectionChanged()
        {
            try
            {
                if (OnSelectionChanged != null)
                {
                    OnSelectionChanged(this, new EventArgs());
                }
            } catch (Exception ex) {
                MainViewModel.ApplicationError(ex, "GUI-SchVM1", ApplicationErrorType.Error, false);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Setting RunNow to true also clears RunAt, and the null RunAtDateTime clears RunAtDate
        /// and RunAtTime, so these lines reset every scheduling field.
        /// </summary>
        public void Initialize()
        {
            RunNow              = true;
            RunAtDateTime       = null;            
            TaskDescription     = String.Empty;
        }

        private bool _runNow;
        public bool RunNow
        {
            get { return _runNow; }
            set
            {
                // Setting RunAt to false does not touch RunNow, so there is no loop. The RunAt
                // notification and its event fire before _runNow is set, so handlers called at
                // that moment see both flags false.
                if (value)
                {
                    RunAt = false;
                }
                _runNow = value;
                RaisePropertyChanged(() => RunNow);
                SelectionChanged();
            }
        }
       
        private bool _runAt;
        public bool RunAt
        {
            get { return _runAt; }
            set
            {
                if (value)
                {
                    RunNow = false;
                }
                _runAt = value;
                RaisePropertyChanged(() => RunAt);
                SelectionChanged();
            }
        }



        private DateTime? _runAtDateTime = null;
        public DateTime? RunAtDateTime
        {
            get { return _runAtDateTime; }
            set
            {
                _runAtDateTime = value;
                RaisePropertyChanged(() => RunAtDateTime);
                // With the guard raised, the RunAtDate and RunAtTime setters store their values
                // without writing back into RunAtDateTime. RunAtTime keeps the full value, but
                // only its time of day is used later.
                if (!_syncDateTime)
                {
                    _syncDateTime = true;
                    if (value != null)
                    {
                        RunAtDate = value.Value.Date;
                        RunAtTime = value.Value;
                    } else {
                        RunAtDate = null;
                        RunAtTime = null;
                    }
                    _syncDateTime = false;
                }
                // Runs even when this setter was reached from RunAtDate or RunAtTime, which raise
                // no event of their own.
                SelectionChanged();
            }
        }
        private DateTime? _runAtDate = null;
        public DateTime? RunAtDate
        {
            get { return _runAtDate; }
            set
            {
                _runAtDate = value;
                RaisePropertyChanged(() => RunAtDate);
                if (!_syncDateTime)
                {
                    _syncDateTime = true;
                    if (value != null)
                    {
                        // Example: a new date with RunAtTime at 14:30 yields that date at 14:30.
                        // If no time is set yet, the current clock time is used instead.
                        if (RunAtTime != null)
                        {
                            RunAtDateTime = value.Value.Date.Add(RunAtTime.Value.TimeOfDay);
                        } else {
                            RunAtDateTime = value.Value.Date.Add(DateTime.Now.TimeOfDay);
                        }
                    } else {
                        RunAtDateTime = null;
                    }
                    _syncDateTime = false;
                }
            }
        }
        private DateTime? _runAtTime = null;
        public DateTime? RunAtTime
        {
            get { return _runAtTime; }
            set
            {
                _runAtTime = value;
                RaisePropertyChanged(() => RunAtTime);
                if (!_syncDateTime)
                {
                    _syncDateTime = true;
                    if (value != null)
                    {
                        // Without a date, the chosen time is placed on today.
                        if (RunAtDate != null)
                        {
                            RunAtDateTime = RunAtDate.Value.Date.Add(value.Value.TimeOfDay);
                        }
                        else
                        {
                            RunAtDateTime = DateTime.Now.Date.Add(value.Value.TimeOfDay);
                        }
                    } else {
                        RunAtDateTime = null;
                    }
                    _syncDateTime = false;
                }
            }
        }

        /// <summary>
        /// Computed again on each read, so it always returns the current moment.
        /// </summary>
        public DateTime? RunAtStartDate
        {
            get { return DateTime.Now; }
        }

        private bool _syncDateTime = false;

        private String _taskDescription;
        public String TaskDescription
        {
            get { return _taskDescription; }
            set
            {
                _taskDescription = value;
                RaisePropertyChanged(() => TaskDescription);
                SelectionChanged();
            }
        }

        #endregion
   }
}
