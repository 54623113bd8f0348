/*
 * Keeps two lists of client systems, one available and one selected, and moves entries between
 * them through commands bound to the view. The available list is loaded from SccmSystemFacade when
 * a database connection string is set, and it is shown through a CollectionView whose filter
 * applies the search text, field and condition. When MainViewModel reports a change to clients or
 * the database, the available list is reloaded and the previous selection is re-applied to the new
 * items. Methods that can be reached from other threads re-invoke themselves on the UI dispatcher,
 * and caught exceptions go to MainViewModel.ApplicationError with a per-site code.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Torritix.Clarity.MVVM;
using Torritix.Command.vProOutOfBand.Core;
using Torritix.Command.vProOutOfBand.Core.Repository;
using Torritix.Command.vProOutOfBand.Data.Tasks;
using Torritix.Command.vProOutOfBand.GUI.Data;

namespace Torritix.Command.vProOutOfBand.GUI.ViewModels
{
    public class ClientsViewModel : ViewModel
    {
        #region Events
        /// <summary>
        /// Raised with empty EventArgs after a command, SetSelected or a refresh changes the
        /// selected set, so listeners can then read SelectedList; Initialize does not raise it.
        /// </summary>
        public event EventHandler OnSelectionChanged;
        #endregion

        #region Constructors
        public ClientsViewModel()
        {
            // Both change events run the same handler, so a database switch and a client update
            // each reload the list and keep the current selection where it can.
            MainViewModel.OnClientsChanged += MainViewModel_OnChangeEvent_RefreshClientSystems;
            MainViewModel.OnDatabaseChanged += MainViewModel_OnChangeEvent_RefreshClientSystems;
        }
        #endregion

        #region Methods
        /// <summary>
        /// The null check is needed because the event field is null when no one has subscribed; an
        /// exception from a listener is caught here and reported with code GUI-CVM1, so it does not
        /// escape the command that raised the event.
        /// </summary>
        private void SelectionChanged()
        {
            try
            {
                if (this.OnSelectionChanged != null)
                {
                    this.OnSelectionChanged(this, new EventArgs());
                }
            }
            catch (Exception ex)
            {
                MainViewModel.ApplicationError(ex, "GUI-CVM1", ApplicationErrorType.Error, false);
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// SetupAvailableClients clears and refills AvailableList, so the selection is re-applied
        /// afterwards; items that are still in SelectedList are not part of the reloaded list until
        /// SetSelected matches them.
        /// </summary>
        private void MainViewModel_OnChangeEvent_RefreshClientSystems(object sender, EventArgs e)
        {
            try
            {
                SetupAvailableClients();
                AvailableListSelection = null;
                // The copy is required because SetSelected clears SelectedList before it
                // enumerates its argument; passing SelectedList itself would make it loop over an
                // emptied collection and lose the whole selection.
                List<ClientSystem> selectedClients = new List<ClientSystem>(SelectedList);

                // Example: with A and B selected and a reload that returns A, B and C, SetSelected
                // moves the reloaded items that AvailableList.Contains matches to A and B, leaving
                // only C available; selected clients with no match drop out of both lists.
                if (selectedClients.Count > 0)
                {
                    SetSelected(selectedClients);
                }
                else
                {
                    // SetSelected is skipped when nothing was selected, so the event is raised
                    // directly to make sure listeners still hear about the reload.
                    SelectionChanged();
                }
            }
            catch (Exception ex)
            {
                MainViewModel.ApplicationError(ex, "GUI-CVM2", ApplicationErrorType.Error, false);
            }
        }
        #endregion

        #region Initialize
        public virtual void Initialize()
        {
            try
            {
                // Dispatcher.Invoke blocks until the call has run on the UI thread, so Initialize
                // has finished when it returns on either path.
                if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
                {
                    // if it's running in another thread.
                    System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(this.Initialize));
                }
                else
                {
                    SetupAvailableClients();
                    AvailableListSelection = null;
                    // SelectedList is replaced rather than cleared, and its setter raises
                    // PropertyChanged so bindings follow the new instance; clients that were
                    // selected before are not returned to AvailableList, but the reload above has
                    // already rebuilt it.
                    SelectedList = new ObservableCollection<ClientSystem>();
                    SelectedListSelection = null;
                }
            }
            catch (Exception ex)
            {
                MainViewModel.ApplicationError(ex, "GUI-CVM3", ApplicationErrorType.Error, false);
            }
        }
        #endregion

        #region SearchCommands
        #region NewSearch 

        ICommand _newSearchCmd;
        public ICommand NewSearchCommand
        {
            get
            {
                if (_newSearchCmd == null)
                {
                    // Built on first access and cached, so the view always binds to the same
                    // command instance.
                    _newSearchCmd = new DelegateCommand(DoNewSearch, CanNewSearch, false);
                }
                return _newSearchCmd;
            }
        }
        /// <summary>
        /// Clears all three criteria; with empty SearchText the filter accepts every client, so the
        /// refresh shows the whole available list again.
        /// </summary>
        private void DoNewSearch()
        {
            try
            {
                SearchText = string.Empty;
                SearchParameter = null;
                SearchCondition = null;

                if (AvailableListView != null)
                {
                    AvailableListView.Refresh();
                }
            }
            catch (Exception ex)
            {
                MainViewModel.ApplicationError(ex, "GUI-CVM4", ApplicationErrorType.Error, true);
            }
        }
        /// <summary>
        /// Enabled when any single criterion is set, whereas Search Within needs all three of them.
        /// </summary>
        private bool CanNewSearch()
        {
            return (SearchParameter.HasValue || SearchCondition.HasValue || !String.IsNullOrEmpty(SearchText.Trim()));
        }
        #endregion NewSearch
        #region SearchWithin 

        ICommand _searchWithinCmd;
        public ICommand SearchWithinCommand
        {
            get
            {
                if (_searchWithinCmd == null)
                {
                    _searchWithinCmd = new DelegateCommand(DoSearchWithin, CanSearchWithin, false);
                }
                return _searchWithinCmd;
            }
        }
        /// <summary>
        /// Changing SearchText, SearchParameter or SearchCondition only raises PropertyChanged, so
        /// the view re-runs AvailableClientsFilter over the items only when Refresh is called here
        /// or in DoNewSearch.
        /// </summary>
        private void DoSearchWithin()
        {
            try
            {
                if (AvailableListView != null)
                {
                    AvailableListView.Refresh();
                }
            }
            catch (Exception ex)
            {
                MainViewModel.ApplicationError(ex, "GUI-CVM5", ApplicationErrorType.Error, true);
            }
        }
        private bool CanSearchWithin()
        {
            // Only allow search if field is set 
            return (SearchParameter.HasValue && SearchCondition.HasValue && !String.IsNullOrEmpty(SearchText.Trim()));
        }
        /// <summary>
        /// Filter predicate of AvailableListView; it returns true to show an item. Blank or
        /// whitespace text shows everything, and text without both a field and a condition also
        /// shows everything, so typing text alone does not narrow the list.
        /// </summary>
        private bool AvailableClientsFilter(object obj)
        {
            bool isValid = false;

            ClientSystem client = obj as ClientSystem;
            if (client == null)
            {
                return isValid;
            }

            if ((string.IsNullOrEmpty(SearchText) == false) && (SearchText.Trim().Length > 0))
            {
                if (SearchCondition != null && SearchParameter != null)
                {
                    Func<string, string, bool> filter = null;

                    // Any condition value that is not listed falls back to a substring match.
                    switch (SearchCondition.Value)
                    {
                        case ClientSearchCondition.BeginsWith:
                            filter = BeginsWithFilter;
                            break;
                        case ClientSearchCondition.EndsWith:
                            filter = EndsWithFilter;
                            break;
                        case ClientSearchCondition.Matches:
                            filter = MatchesFilter;
                            break;
                        default:
                            filter = ContainsFilter;
                            break;
                    }

                    // Any parameter value that is not listed compares against Host; both the field
                    // value and the search text are trimmed before comparing.
                    switch (SearchParameter.Value)
                    {
                        // Example: BeginsWith on Model with SearchText " ab " compares "ab" with
                        // the model "AB-100", and BeginsWithFilter lowercases both, so the client
                        // is shown.
                        case ClientSearchParameter.DomainName: isValid = filter(client.Domain.Trim(), SearchText.Trim()); break;
                        case ClientSearchParameter.Model: isValid = filter(client.Model.Trim(), SearchText.Trim()); break;
                        case ClientSearchParameter.OsName: isValid = filter(client.OperatingSystem.Trim(), SearchText.Trim()); break;
                        case ClientSearchParameter.ServiceTag: isValid = filter(client.ServiceTag.Trim(), SearchText.Trim()); break;
                        default: isValid = filter(client.Host.Trim(), SearchText.Trim()); break;
                    }
                }
                else
                {
                    isValid = true;
                }
            }
            else
            {
                isValid = true;
            }
            return isValid;
        }

        /// <summary>
        /// Whole-string equality that ignores case, using the culture-sensitive overload of
        /// string.Compare: "HOST1" matches "host1" but "host10" does not.
        /// </summary>
        private bool MatchesFilter(string text, string critera)
        {
            int compared = string.Compare(text, critera, true);
            return compared == 0;
        }

        /// <summary>
        /// Case is ignored by lowering both sides with the invariant culture; an empty criterion
        /// would match any text, but the filter never reaches this point with blank text.
        /// </summary>
        private bool ContainsFilter(string text, string critera)
        {
            bool isValid = false;
            if (text.ToLowerInvariant().Contains(critera.ToLowerInvariant()))
            {
                isValid = true;
            }
            return isValid;
        }

        private bool BeginsWithFilter(string text, string critera)
        {
            bool isValid = false;
            if (text.ToLowerInvariant().StartsWith(critera.ToLowerInvariant()))
            {
                isValid = true;
            }
            return isValid;
        }

        private bool EndsWithFilter(string text, string critera)
        {
            bool isValid = false;
            if (text.ToLowerInvariant().EndsWith(critera.ToLowerInvariant()))
            {
                isValid = true;
            }
            return isValid;
        }

        #endregion SearchWithin

        /// <summary>
        /// Built once and cached; the order follows Enum.GetValues, which sorts the values by their
        /// underlying number.
        /// </summary>
        public List<ClientSearchParameter> SearchParameterOptions
        {
            get
            {
                if (_searchParameterOptions == null)
                {
                    _searchParameterOptions = GetEnumValueList<ClientSearchParameter>();
                }
                return _searchParameterOptions;
            }
        }
        List<ClientSearchParameter> _searchParameterOptions;

        /// <summary>
        /// Null means no field is chosen; setting it does not refresh the view, so the list changes
        /// only after a search command is run.
        /// </summary>
        public ClientSearchParameter? SearchParameter
        {
            get
            {
                return _searchParameter;
            }
            set
            {
                _searchParameter = value;
                RaisePropertyChanged(() => SearchParameter);
            }
        }
        ClientSearchParameter? _searchParameter = null;

        public List<ClientSearchCondition> SearchConditionOptions
        {
            get
            {
                if (_searchConditionOptions == null)
                {
                    _searchConditionOptions = GetEnumValueList<ClientSearchCondition>();
                }
                return _searchConditionOptions;
            }
        }
        List<ClientSearchCondition> _searchConditionOptions;

        /// <summary>
        /// Null means no condition is chosen; both search commands check HasValue on it.
        /// </summary>
        public ClientSearchCondition? SearchCondition
        {
            get
            {
                return _searchCondition;
            }
            set
            {
                _searchCondition = value;
                RaisePropertyChanged(() => SearchCondition);
            }
        }
        ClientSearchCondition? _searchCondition = null;

        /// <summary>
        /// Enum.GetValues throws ArgumentException when T is not an enum type; each value is
        /// unboxed to T as it is enumerated.
        /// </summary>
        private List<T> GetEnumValueList<T>()
        {
            List<T> valueList = new List<T>();

            foreach (T value in Enum.GetValues(typeof(T)))
            {
                valueList.Add(value);
            }

            return valueList;
        }

        public string SearchText
        {
            get
            {
                return _searchText;
            }
            set
            {
                _searchText = value;
                RaisePropertyChanged(() => SearchText);
            }
        }
        /// <summary>
        /// Starts empty rather than null so the Trim calls in CanNewSearch and CanSearchWithin work
        /// before the user types anything.
        /// </summary>
        string _searchText = string.Empty;
        #endregion SearchCommands

        #region Available List
        /// <summary>
        /// Runs on the UI thread because AvailableList and its view are bound to the view.
        /// </summary>
        private void SetupAvailableClients()
        {
            // We have to do this because we might have update AvailableList from another thread in other areas of the application.
            if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
            {
                // if it's running in another thread.
                System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(this.SetupAvailableClients));
                // The return stops the body from running a second time on the calling thread after
                // the dispatcher has already run it.
                return;
            }

            // The collection and its default view are created only once; later calls clear the
            // same instance, so the existing view and its filter stay attached to the bindings.
            if (_availableList == null)
            {
                _availableList = new ObservableCollection<ClientSystem>();
                _availableListView = (CollectionView)CollectionViewSource.GetDefaultView(_availableList);
                _availableListView.Filter = AvailableClientsFilter;
                _availableListView.Refresh();

                // The fields are assigned directly and not through the private setters, so change
                // notifications are raised here.
                RaisePropertyChanged(() => AvailableList);
                RaisePropertyChanged(() => AvailableListView);
            }
            else
            {
                _availableList.Clear();
            }

            try
            {
                DataValidation validation = new DataValidation();

                // When no connection string is set, the list stays empty and no facade call is
                // made.
                if (validation.IsDBConnStringSet())
                {
                    IEnumerable<SccmSystem> sccmSystems = Core.Repository.SccmSystemFacade.GetSccmSystems();

                    if (sccmSystems != null)
                    {
                        // A Resolved value of true gives Current; any other value gives
                        // NotCurrent.
                        IEnumerable<ClientSystem> clientSystems = from sys in sccmSystems
                                                                  select new ClientSystem(sys.HostName
                                                                                         , sys.DomainName
                                                                                         , sys.Model
                                                                                         , sys.ServiceTag
                                                                                         , sys.OSName
                                                                                         , (sys.Resolved == true ? ClientSystemStatus.Current : ClientSystemStatus.NotCurrent));


                        // Each Add raises a collection change, so the view updates and filters
                        // item by item as the list fills.
                        clientSystems.ToList().ForEach(client =>
                        {
                            _availableList.Add(client);
                        }
                        );
                    }
                }
            }
            catch (Exception ex)
            {
                MainViewModel.ApplicationError(ex, "GUI-CVM5", ApplicationErrorType.Error, false);
            }
        }

        public ObservableCollection<ClientSystem> AvailableList
        {
            get
            {
                return _availableList;
            }
            private set
            {
                _availableList = value;
                RaisePropertyChanged(() => AvailableList);
            }
        }
        ObservableCollection<ClientSystem> _availableList;

        public CollectionView AvailableListView
        {
            get
            {
                return _availableListView;
            }
            private set
            {
                _availableListView = value;
                RaisePropertyChanged(() => AvailableListView);
            }
        }
        CollectionView _availableListView;

        /// <summary>
        /// Bound to the selected item of the available list; a non-null value enables
        /// AddToSelectedCommand.
        /// </summary>
        public ClientSystem AvailableListSelection
        {
            get
            {
                return _availableListSelection;
            }
            set
            {
                _availableListSelection = value;
                RaisePropertyChanged(() => AvailableListSelection);
            }
        }
        ClientSystem _availableListSelection;
        #endregion AvailableList

        #region SelectedList
        public ObservableCollection<ClientSystem> SelectedList
        {
            get
            {
                return _selectedList;
            }
            private set
            {
                _selectedList = value;
                RaisePropertyChanged(() => SelectedList);
            }
        }
        /// <summary>
        /// Set to an empty collection so the refresh handler and CanRemoveAll can read it before
        /// Initialize is first called.
        /// </summary>
        ObservableCollection<ClientSystem> _selectedList = new ObservableCollection<ClientSystem>();

        /// <summary>
        /// Bound to the selected item of the selected list; a non-null value enables
        /// RemoveFromSelectedCommand.
        /// </summary>
        public ClientSystem SelectedListSelection
        {
            get
            {
                return _selectedListSelection;
            }
            set
            {
                _selectedListSelection = value;
                RaisePropertyChanged(() => SelectedListSelection);
            }
        }
        ClientSystem _selectedListSelection;
        #endregion SelectedList

        #region AddToSelectedCommand
        ICommand _addToSelectedCmd;
        public ICommand AddToSelectedCommand
        {
            get
            {
                if (_addToSelectedCmd == null)
                {
                    _addToSelectedCmd = new DelegateCommand(DoAddToSelected, CanAddToSelected, false);
                }
                return _addToSelectedCmd;
            }
        }
        /// <summary>
        /// Adds the client to SelectedList before removing it from AvailableList and clears the
        /// selection so CanAddToSelected turns false; the finally block raises OnSelectionChanged
        /// even when a step fails.
        /// </summary>
        private void DoAddToSelected()
        {
            try
            {
                ClientSystem client = AvailableListSelection;

                SelectedList.Add(client);
                AvailableListSelection = null;

                AvailableList.Remove(client);
            }
            catch (Exception ex)
            {
                MainViewModel.ApplicationError(ex, "GUI-CVM6", ApplicationErrorType.Error, true);
            }
            finally
            {
                SelectionChanged();
            }
        }
        private bool CanAddToSelected()
        {
            return AvailableListSelection != null;
        }
        #endregion AddToSelectedCommand
        #region SetSelected
        /// <summary>
        /// Makes the given clients the selection. Items already in SelectedList are cleared and not
        /// moved back to AvailableList, so this fits a freshly reloaded AvailableList, as in the
        /// refresh handler. It can be called from any thread.
        /// </summary>
        public void SetSelected(IEnumerable<ClientSystem> clients)
        {
            try
            {
                if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
                {
                    // if it's running in another thread.
                    System.Windows.Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action<IEnumerable<ClientSystem>>(this.SetSelected), clients);
                }
                else
                {
                    if (AvailableList != null)
                    {
                        SelectedList.Clear();

                        foreach (ClientSystem client in clients)
                        {
                            // Only clients that AvailableList.Contains matches are moved; if a
                            // client appears twice in the input, the second copy is skipped
                            // because the first has already left AvailableList.
                            if (AvailableList.Contains(client))
                            {
                                AvailableList.Remove(client);
                                SelectedList.Add(client);
                            }
                        }

                        AvailableListSelection = null;
                        SelectedListSelection = null;
                    }
                    // Raised even when AvailableList is null and nothing changed, so listeners
                    // always hear about the call.
                    SelectionChanged();
                }
            }
            catch (Exception ex)
            {
                MainViewModel.ApplicationError(ex, "GUI-CVM7", ApplicationErrorType.Error, false);
            }
        }
        #endregion SetSelected

        #region RemovedFromSelectedCommand
        ICommand _removeFromSelectedCmd;
        public ICommand RemoveFromSelectedCommand
        {
            get
            {
                if (_removeFromSelectedCmd == null)
                {
                    _removeFromSelectedCmd = new DelegateCommand(DoRemoveFromSelected, CanRemoveSelectedClient, false);
                }
                return _removeFromSelectedCmd;
            }
        }
        /// <summary>
        /// The client goes to the end of AvailableList, and the current filter still applies to it,
        /// so it may stay hidden; the finally block raises OnSelectionChanged even when a step
        /// fails.
        /// </summary>
        private void DoRemoveFromSelected()
        {
            try
            {
                ClientSystem client = SelectedListSelection;

                AvailableList.Add(client);
                SelectedListSelection = null;

                SelectedList.Remove(client);
            }
            catch (Exception ex)
            {
                MainViewModel.ApplicationError(ex, "GUI-CVM8", ApplicationErrorType.Error, true);
            }
            finally
            {
                SelectionChanged();
            }
        }

        private bool CanRemoveSelectedClient()
        {
            return SelectedListSelection != null;
        }
        #endregion RemovedFromSelectedCommand

        #region AddAllCommand
        ICommand _addAllCmd;
        public ICommand AddAllCommand
        {
            get
            {
                if (_addAllCmd == null)
                {
                    _addAllCmd = new DelegateCommand(DoAddAll, CanAddAll, false);
                }
                return _addAllCmd;
            }
        }
        /// <summary>
        /// Moves only the clients that pass the current filter: with A, B and C available and a
        /// filter that shows A and C, SelectedList gets A and C and B stays available.
        /// </summary>
        private void DoAddAll()
        {
            try
            {
                AvailableListSelection = null;
                // A copy is iterated because removing items from AvailableList while enumerating
                // it would throw.
                List<ClientSystem> clientsToAdd = new List<ClientSystem>(AvailableList);

                foreach (ClientSystem client in clientsToAdd)
                {
                    if (AvailableListView.PassesFilter(client))
                    {
                        SelectedList.Add(client);
                        AvailableList.Remove(client);
                    }
                }
            }
            catch (Exception ex)
            {
                MainViewModel.ApplicationError(ex, "GUI-CVM9", ApplicationErrorType.Error, true);
            }
            finally
            {
                SelectionChanged();
            }

        }
        /// <summary>
        /// The count of the view is the number of items that pass the filter, so the command is
        /// disabled when a search hides every client.
        /// </summary>
        private bool CanAddAll()
        {
            // available list should be collectionview and have at least 1 item in it
            bool canAdd = false;
            if (AvailableListView != null)
            {
                canAdd = AvailableListView.Count > 0;
            }

            return canAdd;
        }
        #endregion AddAllCommand

        #region RemoveAllCommand
        ICommand _removeAllCmd;
        public ICommand RemoveAllCommand
        {
            get
            {
                if (_removeAllCmd == null)
                {
                    _removeAllCmd = new DelegateCommand(DoRemoveAll, CanRemoveAll, false);
                }
                return _removeAllCmd;
            }
        }
        /// <summary>
        /// Moves every selected client back, whether or not it passes the filter; the list is
        /// copied first so that removing items does not invalidate the loop.
        /// </summary>
        private void DoRemoveAll()
        {
            try
            {
                SelectedListSelection = null;
                List<ClientSystem> clientsToRemove = new List<ClientSystem>(SelectedList);

                foreach (ClientSystem client in clientsToRemove)
                {
                    AvailableList.Add(client);
                    SelectedList.Remove(client);
                }
            }
            catch (Exception ex)
            {
                MainViewModel.ApplicationError(ex, "GUI-CVM10", ApplicationErrorType.Error, true);
            }
            finally
            {
                SelectionChanged();
            }

        }
        private bool CanRemoveAll()
        {
            bool canRemove = false;
            if (SelectedList != null)
            {
                canRemove = SelectedList.Count > 0;
            }

            return canRemove;
        }
        #endregion RemoveAllCommand 
    }
}
