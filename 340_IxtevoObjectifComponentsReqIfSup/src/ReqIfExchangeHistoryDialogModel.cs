/*
 * Holds the state of a dialog that lists ReqIF exchange history entries. CopyFromViewData fills it
 * from a ReqIfExchangeHistoryDialogData object by setting Name and syncing the entry list. Entries
 * are added through CreateItemInHistoryEntryView or the framework's AddChild, and removed through
 * RemoveItemFromHistoryEntryView. The constructor wraps the private, writable list in the
 * read-only HistoryEntryView that the view binds to. Four status properties are set from outside
 * and raise change notifications.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels
{
    /// <summary>
    /// CopyFromViewData casts its argument to the view data type named here.
    /// </summary>
    [ViewModel(typeof(ReqIfExchangeHistoryDialogData))]
    public class ReqIfExchangeHistoryDialogModel : ViewModel
    {
        /// <summary>
        /// The operation fields notify on every assignment, whereas _isRevisionCommandWorking and
        /// _name notify only on a real change.
        /// </summary>
        private bool _operationSucceeded;
        private bool _operationFailed;
        private string _operationStatus;
        private bool _isRevisionCommandWorking;
        private string _name;
        #region Attributes (Generated)

        /// <summary>
        /// Kept readonly so the read-only wrapper made in the constructor always reflects this same
        /// list.
        /// </summary>
        private readonly ViewModelCollection<ReqIfExchangeHistoryEntryViewModel> _historyEntryView = new ViewModelCollection<ReqIfExchangeHistoryEntryViewModel>();

        public bool OperationSucceeded
        {
            get { return _operationSucceeded; }
            set
            {
                _operationSucceeded = value;
                FirePropertyChanged(nameof(OperationSucceeded));
            }
        }

        public bool OperationFailed
        {
            get { return _operationFailed; }
            set
            {
                _operationFailed = value;
                FirePropertyChanged(nameof(OperationFailed));
            }
        }

        public string OperationStatus
        {
            get { return _operationStatus; }
            set
            {
                _operationStatus = value;
                FirePropertyChanged(nameof(OperationStatus));
            }
        }

        public bool IsRevisionCommandWorking
        {
            get { return _isRevisionCommandWorking; }
            set
            {
                // Setting the same value again raises no notification.
                if (_isRevisionCommandWorking != value)
                {
                    _isRevisionCommandWorking = value;
                    FirePropertyChanged(nameof(IsRevisionCommandWorking));
                }
            }
        }
        #endregion Attributes (Generated)
        
        #region Properties
        public string Name
        {
            get { return _name; }
            // Writable only within the assembly; CopyFromViewData is the writer in this class.
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        /// <summary>
        /// Set once in the constructor; its name is also the key AddChild uses to route entries
        /// into the list.
        /// </summary>
        public ReadOnlyObservableCollection<ReqIfExchangeHistoryEntryViewModel> HistoryEntryView { get; private set; }
        #endregion

        #region Collection manipulation methods
        /// <summary>
        /// Local initialization builds the entry here and passes this dialog's EntityId and the
        /// dialog itself to InitNew; otherwise ViewModelService.InitViewModel is called with this
        /// dialog and 0. The new entry is appended with the dialog passed to Add and returned to
        /// the caller.
        /// </summary>
        public ReqIfExchangeHistoryEntryViewModel CreateItemInHistoryEntryView(bool localInitialization)
        {
            ReqIfExchangeHistoryEntryViewModel newItem;

            if (localInitialization)
            {
                newItem = new ReqIfExchangeHistoryEntryViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<ReqIfExchangeHistoryEntryViewModel>(this, 0);
            }
            
            _historyEntryView.Add(this, newItem);

            return newItem;
        }

        /// <summary>
        /// Callers remove entries here, since HistoryEntryView offers no way to change the list.
        /// </summary>
        public void RemoveItemFromHistoryEntryView(ReqIfExchangeHistoryEntryViewModel item)
        {
            _historyEntryView.Remove(item);
        }
        #endregion

        public ReqIfExchangeHistoryDialogModel()
        {
            // The wrapper shares the list instance, so every later change to _historyEntryView is
            // visible through HistoryEntryView.
            HistoryEntryView = new ReadOnlyObservableCollection<ReqIfExchangeHistoryEntryViewModel>(_historyEntryView);
        }

        #region ChildViewModel handling (Generated)

        /// <summary>
        /// The base children come first, followed by each entry in list order.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_historyEntryView.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Only nameof(HistoryEntryView) puts a child into the entry list; any other property name
        /// is passed to the base class.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
        	    case nameof(HistoryEntryView):                          
      		    {
                    _historyEntryView.Add((ReqIfExchangeHistoryEntryViewModel)childViewModel);
                    break;
                }                        
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // Applies after either branch, so every child passed in here is parented to this
            // dialog.
            childViewModel.SetParentViewModel(this);
        }
        #endregion ChildViewModel handling (Generated)

        #region ViewData mapping (Generated)

        protected override void CopyFromViewData(ViewData viewData)
        {
            ReqIfExchangeHistoryDialogData data = (ReqIfExchangeHistoryDialogData)viewData;

            Name = data.Name;
            // Syncs the list against the view data's entries, passing this dialog as the parent.
            _historyEntryView.CopyFromViewDataCollection(this, data.HistoryEntryView);
        }
        #endregion ViewData mapping (Generated)

        #region Observed Entity Logic (Generated)

        /// <summary>
        /// Yields only this dialog's own EntityId, and yields nothing when it is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        #endregion Observed Entity Logic (Generated)
    }
}
