/*
 * Drives the system discovery page: the user picks a DNS or an IP range search, runs it in the
 * background, and then adds or removes the selected clients in the available systems. Setters for
 * the method and range fields re-run validation, which feeds CanSearch. DoSearch starts a task
 * that calls SystemDiscovery.StartSearch; its progress callback marshals each found host onto the
 * UI thread into AvailableList, and the completion callback resets IsSearching. DoFinish copies
 * SelectedList on the UI thread, DoFinishWorker applies the chosen Action off that thread, and
 * DoFinishComplete publishes the result message back on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Torritix.Clarity.MVVM;
using Torritix.Command.vProOutOfBand.Core;
using Torritix.Command.vProOutOfBand.Defs;
using Torritix.Command.vProOutOfBand.GUI.Data;
using System.Net;
using System.Threading.Tasks;

namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    public class SystemDiscoveryViewModel : ClientsViewModel
    {
        #region Local Variables

        private DiscoveryMethodType? _discoveryMethod;
        private String _discoveryMethodMessage;
        private DiscoveryMethodProblemType? _discoveryMethodProblem;
        private String _ipRangeStart;
        private String _ipRangeEnd;

        /// <summary>
        /// DoSearch sets this true, and DoSearchComplete, run through the dispatcher, sets it
        /// false. CanSearch reads it to block a second search.
        /// </summary>
        private volatile Boolean _isSearching;
        private DelegateCommand _searchCmd;

        private SystemDiscoveryActionType? _action;

        private String _finishMessage;
        private MessageBoxImage _finishMessageType = MessageBoxImage.Asterisk;
        private DelegateCommand _finishCmd;
        /// <summary>
        /// True while DoFinishWorker runs. It is cleared in DoFinishComplete, or when DoFinish
        /// fails before starting the worker.
        /// </summary>
        private bool _isWorking;

        #endregion

        #region Initializer

        public SystemDiscoveryViewModel()
        {
            Initialize();
        }

        public override void Initialize()
        {
            // Base state is reset first. The setters below then raise change notifications and
            // re-run validation.
            base.Initialize();

            IpRangeStart = String.Empty;
            IpRangeEnd = String.Empty;
            // The method is set after both range fields, so the validation it triggers sees empty
            // ranges and reports no problem.
            DiscoveryMethod = DiscoveryMethodType.DNS;
            DiscoveryMethodProblem = null;
            DiscoveryMethodMessage = String.Empty;

            IsSearching = false;
            IsWorking = false;

            // The default Action is OnlyAddNew, which DoFinishWorker turns into
            // AddToAvailableSystems with its first argument false.
            Action = SystemDiscoveryActionType.OnlyAddNew;
        }

        #endregion

        #region Discovery Method

        public DiscoveryMethodType? DiscoveryMethod
        {
            get { return _discoveryMethod; }
            set
            {
                _discoveryMethod = value;
                base.RaisePropertyChanged(() => DiscoveryMethod);

                // Re-validates because switching to IpRange can expose a range that is already
                // invalid, and switching away clears any reported problem.
                EvalDiscoveryMethod();
            }
        }

        public String DiscoveryMethodMessage
        {
            get { return _discoveryMethodMessage; }
            private set
            {
                _discoveryMethodMessage = value;
                base.RaisePropertyChanged(() => DiscoveryMethodMessage);
            }
        }

        public DiscoveryMethodProblemType? DiscoveryMethodProblem
        {
            get { return _discoveryMethodProblem; }
            private set
            {
                _discoveryMethodProblem = value;
                base.RaisePropertyChanged(() => DiscoveryMethodProblem);
            }
        }

        public String IpRangeStart
        {
            get { return _ipRangeStart; }
            set
            {
                _ipRangeStart = value;
                base.RaisePropertyChanged(() => IpRangeStart);

                // Each edit re-validates, so the problem and message track the text as it is
                // typed.
                EvalDiscoveryMethod();
            }
        }

        public String IpRangeEnd
        {
            get { return _ipRangeEnd; }
            set
            {
                _ipRangeEnd = value;
                base.RaisePropertyChanged(() => IpRangeEnd);

                EvalDiscoveryMethod();
            }
        }

        private void EvalDiscoveryMethod()
        {

            if (DiscoveryMethod == DiscoveryMethodType.IpRange)
            {
                if (!String.IsNullOrEmpty(IpRangeStart) && !IsAddressFormatValid(IpRangeStart))
                {
                    DiscoveryMethodProblem = DiscoveryMethodProblemType.IpRangeStart;
                    DiscoveryMethodMessage = App.LoadResource<String>("localInvalidStartAddressErrorMessage");

                    return;
                }

                if (!String.IsNullOrEmpty(IpRangeEnd) && !IsAddressFormatValid(IpRangeEnd))
                {
                    DiscoveryMethodProblem = DiscoveryMethodProblemType.IpRangeEnd;
                    DiscoveryMethodMessage = App.LoadResource<String>("localInvalidEndAddressErrorMessage");

                    return;
                }
            }

            DiscoveryMethodProblem = null;
            DiscoveryMethodMessage = String.Empty;
        }

        /// <summary>
        /// Checks the form only, through IPAddress.TryParse, which also accepts IPv6 text and short
        /// forms such as "10", read as 0.0.0.10.
        /// </summary>
        private bool IsAddressFormatValid(String value)
        {
            IPAddress ipAddress;

            return IPAddress.TryParse(value, out ipAddress);
        }

        #endregion

        #region Search

        public Boolean IsSearching
        {
            get { return _isSearching; }
            private set
            {
                _isSearching = value;
                base.RaisePropertyChanged(() => IsSearching);
            }
        }

        public ICommand SearchCommand
        {
            get
            {
                if (_searchCmd == null) _searchCmd = new DelegateCommand(DoSearch, CanSearch);
                return _searchCmd;
            }
        }

        private bool CanSearch()
        {
            if (IsSearching) return false;
            if (DiscoveryMethod == DiscoveryMethodType.DNS) return true;

            return !DiscoveryMethodProblem.HasValue && !String.IsNullOrEmpty(IpRangeStart) && !String.IsNullOrEmpty(IpRangeEnd); 
        }

        private void DoSearch()
        {
            // Set on the UI thread before the task starts, so CanSearch already refuses a second
            // search when commands are requeried.
            IsSearching = true;

            Task.Factory.StartNew(DoSearchWorker);
        }

        /// <summary>
        /// Runs on a thread-pool task. IsSearching is reset through Discover_Complete when the
        /// search reports completion, or by the catch below if StartSearch throws; both paths go
        /// through the dispatcher.
        /// </summary>
        private void DoSearchWorker()
        {
            try
            {
                // The flag is true only in DNS mode; the range fields are passed either way.
                new SystemDiscovery().StartSearch(
                    Discover_Progress,
                    Discover_Error,
                    Discover_Complete,
                    (DiscoveryMethod == DiscoveryMethodType.DNS),
                    IpRangeStart, IpRangeEnd);
            }
            catch (Exception ex)
            {
                MainViewModel.ApplicationError(ex, "GUI-SDVM1", ApplicationErrorType.Error, true);
                // Resets IsSearching on the UI thread so the Search command becomes available
                // again after a failure.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(DoSearchComplete));
            }
        }

        /// <summary>
        /// Marshals DoSearchComplete to the UI thread, where IsSearching is cleared.
        /// </summary>
        private void Discover_Complete(Boolean isComplete)
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(DoSearchComplete));
        }

        /// <summary>
        /// Logs each error the search reports without clearing IsSearching; only DoSearchComplete
        /// does that.
        /// </summary>
        private void Discover_Error(Exception ex)
        {
            MainViewModel.ApplicationError(ex, "GUI-SDVM2", ApplicationErrorType.Error, false);
        }

        /// <summary>
        /// Builds a ClientSystem from the found host on the calling thread and hands it to the
        /// dispatcher, so AvailableList is added to on the UI thread.
        /// </summary>
        private void Discover_Progress(DiscoveredSystem client)
        {
            // Splits on the first dot only, so "pc1.corp.example" gives "pc1" and "corp.example".
            // A host name with no dot leaves only one part and gets an empty domain name.
            var names = client.HostName.Split(new char[] { '.' }, 2);

            String name = names[0];

            String domainname = names.Length > 1 ? names[1] : String.Empty;


            // Only the name and domain are filled; the three other strings are empty and the
            // status is New.
            var v = new ClientSystem(name, domainname, string.Empty, string.Empty, string.Empty, ClientSystemStatus.New);

            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action<ClientSystem>(DoSearchFoundClient), v);
        }

        private void DoSearchFoundClient(ClientSystem client)
        {
            try
            {
                // A client already in either list, as judged by that list's Contains, is not added
                // again, so repeated finds of one host do not duplicate rows.
                if (!SelectedList.Contains(client) && !AvailableList.Contains(client))
                {
                    AvailableList.Add(client);
                }
            }
            catch (Exception ex)
            {
                // A failure is logged under its own code and does not stop later finds, since each
                // find arrives as a separate dispatcher call.
                MainViewModel.ApplicationError(ex, "GUI-SDVM3", ApplicationErrorType.Error, false);
            }
        }

        private void DoSearchComplete()
        {
            IsSearching = false;

            CommandManager.InvalidateRequerySuggested(); // Ask all command-binded buttons to re-check their CanExcecute methods.
        }

        #endregion

        #region Finish

        public SystemDiscoveryActionType? Action
        {
            get { return _action; }
            set
            {
                _action = value;
                base.RaisePropertyChanged(() => Action);
            }
        }

        public String FinishMessage
        {
            get { return _finishMessage; }
            set
            {
                _finishMessage = value;
                base.RaisePropertyChanged(() => FinishMessage);
            }
        }

        public MessageBoxImage FinishMessageType
        {
            get { return _finishMessageType; }
            private set
            {
                _finishMessageType = value;
                base.RaisePropertyChanged(() => FinishMessageType);
            }
        }

        public ICommand FinishCommand
        {
            get
            {
                if (_finishCmd == null) _finishCmd = new DelegateCommand(DoFinish, CanFinish);
                return _finishCmd;
            }
        }

        private bool CanFinish()
        {
            return SelectedList.Count > 0;
        }

        private void DoFinish()
        {
            try
            {
                // Copied here on the UI thread, so the worker does not read SelectedList; the
                // client name fills both the host name and the IP address field.
                IEnumerable<DiscoveredSystem> clients = SelectedList.Select(client =>
                    new DiscoveredSystem(client.Name, String.Empty, client.Name, string.Empty, string.Empty, string.Empty, "true")
                    ).ToList();

                // Cleared before the worker starts, so a message from an earlier run is not left
                // showing.
                FinishMessage = String.Empty;

                IsWorking = true;
                // The copied list travels as the task's state object and is cast back in
                // DoFinishWorker.
                Task.Factory.StartNew(DoFinishWorker, clients);
            }
            catch (Exception ex)
            {
                MainViewModel.ApplicationError(ex, "GUI-SDVM4", ApplicationErrorType.Error, true);
                // Reset here because DoFinishComplete, which normally clears it, runs only from
                // the worker.
                IsWorking = false;
            }
        }

        private void DoFinishWorker(object obj)
        {
            // These defaults describe a failure with no message key. They are what
            // DoFinishComplete receives if an exception escapes or Action matches no case.
            bool success = false;
            string resMessageId = String.Empty;
            MessageBoxImage resMessageType = MessageBoxImage.Error;

            try
            {
                IEnumerable<DiscoveredSystem> clients = (IEnumerable<DiscoveredSystem>)obj;
                SystemDiscovery discovery = new SystemDiscovery();

                // Action is read here, on the worker thread, at the time the task runs. A null
                // Action matches no case and leaves the defaults.
                switch (Action)
                {
                    case SystemDiscoveryActionType.OnlyAddNew:
                    case SystemDiscoveryActionType.AddUpdate:

                        // The first argument is true only for AddUpdate.
                        SystemDiscoveryAddResultType result = discovery.AddToAvailableSystems(Action == SystemDiscoveryActionType.AddUpdate, clients);

                        // Only Success sets success and an Information icon. The two partial
                        // results, and any other value, map to error messages.
                        switch (result)
                        {
                            case SystemDiscoveryAddResultType.Success:
                                resMessageType = MessageBoxImage.Information;
                                resMessageId = "localSelectedClientsAddedMessage";
                                success = true;
                                break;
                            case SystemDiscoveryAddResultType.PartialConnectionError:
                                resMessageType = MessageBoxImage.Error;
                                resMessageId = "localUpdateAvailableClientsClientConnectionErrorMessage";
                                break;
                            case SystemDiscoveryAddResultType.PartialClientError:
                                resMessageType = MessageBoxImage.Error;
                                resMessageId = "localUpdateAvailableClientsClientUnavailableErrorMessage";
                                break;
                            default:
                                resMessageType = MessageBoxImage.Error;
                                resMessageId = "localUpdateAvailableClientsErrorMessage";
                                break;
                        }
                        break;

                    // Removal returns no result code, so any exception counts as failure and is
                    // logged under its own code.
                    case SystemDiscoveryActionType.Clear:
                        try
                        {
                            discovery.RemoveFromAvailableSystems(clients);
                            resMessageType = MessageBoxImage.Information;
                            resMessageId = "localSelectedClientsRemovedMessage";
                            success = true;
                        }
                        catch (Exception ex)
                        {
                            MainViewModel.ApplicationError(ex, "GUI-SDVM6", ApplicationErrorType.Error, false);
                            resMessageType = MessageBoxImage.Error;
                            resMessageId = "localUpdateAvailableClientsErrorMessage";
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                // An exception here leaves resMessageId empty, so the message key posted to the UI
                // thread is empty.
                MainViewModel.ApplicationError(ex, "GUI-SDVM5", ApplicationErrorType.Error, true);
            }
            finally
            {
                // Posted from finally, so IsWorking is cleared and a message is set on every path,
                // including exceptions.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action<Boolean, String, MessageBoxImage>(
                    DoFinishComplete), success, resMessageId, resMessageType);
            }
        }

        /// <summary>
        /// Runs on the UI thread with the worker's outcome. FinishMessageType is set before
        /// FinishMessage, which loads its text with TryLoadResource rather than LoadResource.
        /// </summary>
        private void DoFinishComplete(Boolean isSuccess, String messageId, MessageBoxImage messageType)
        {
            IsWorking = false;
            FinishMessageType = messageType;
            FinishMessage = App.TryLoadResource<String>(messageId);

            CommandManager.InvalidateRequerySuggested(); // Ask all command-binded buttons to re-check their CanExcecute methods.

            // Notify that the client list has changed.
            if (isSuccess) MainViewModel.ClientsChanged(this);
        }

        #endregion

        #region IsWorking
        public bool IsWorking
        {
            get { return _isWorking; }
            private set { _isWorking = value;
                          base.RaisePropertyChanged(() => IsWorking); }
        }
        #endregion
    }
}
