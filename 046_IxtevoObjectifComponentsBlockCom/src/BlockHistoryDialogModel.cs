/*
 * Holds the state of a block history dialog, loaded from BlockHistoryDialogData. CopyFromViewData
 * sets Name and syncs a private list of BlockHistoryEntryModel items, exposed read-only through
 * HistoryEntries. Entries are added or removed only through CreateItemInHistoryEntries and
 * RemoveItemFromHistoryEntries, or restored by AddChild. GetChildren hands them to the base
 * class's tree walk. The status properties simply notify bindings.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [ViewModel(typeof(BlockHistoryDialogData))]
    public class BlockHistoryDialogModel : ViewModel
    {
        #region Private fields
        bool _operationSucceeded = false;
        bool _operationFailed = false;
        string _operationStatus;
        private bool _isRevisionCommandWorking;
        private string _name;
        #endregion

        #region Public properties
        /// <summary>
        /// Notifies on every set, even with the same value; OperationFailed and OperationStatus
        /// follow the same rule.
        /// </summary>
        public bool OperationSucceeded
        {
            get { return _operationSucceeded; }
            set
            {
                _operationSucceeded = value;
                FirePropertyChanged("OperationSucceeded");
            }
        }

        public bool OperationFailed
        {
            get { return _operationFailed; }
            set
            {
                _operationFailed = value;
                FirePropertyChanged("OperationFailed");
            }
        }

        public string OperationStatus
        {
            get { return _operationStatus; }
            set
            {
                _operationStatus = value;
                FirePropertyChanged("OperationStatus");
            }
        }

        /// <summary>
        /// Compares first and notifies only when the value flips, so repeated identical sets stay
        /// silent.
        /// </summary>
        public bool IsRevisionCommandWorking
        {
            get { return _isRevisionCommandWorking; }
            set
            {
                if (_isRevisionCommandWorking != value)
                {
                    var oldValue = _isRevisionCommandWorking;
                    _isRevisionCommandWorking = value;

                    FirePropertyChanged("IsRevisionCommandWorking");
                }
            }
        }
        #endregion
        /// <summary>
        /// Readonly backing list, so the HistoryEntries wrapper created in the constructor stays
        /// bound to it for the model's lifetime.
        /// </summary>
        private readonly ViewModelCollection<BlockHistoryEntryModel> _historyEntries = new ViewModelCollection<BlockHistoryEntryModel>();
        #region Constructors

        public BlockHistoryDialogModel()
        {
            // Callers see adds and removes through this wrapper, but they cannot change the list
            // themselves.
            HistoryEntries = new ReadOnlyObservableCollection<BlockHistoryEntryModel>(_historyEntries);
        }

        #endregion

        public string Name
        {
            get
            {
                return _name;
            }
            internal set
            {
                if (_name != value)
                {
                    _name = value;

                    FirePropertyChanged("Name");
                }
            }
        }

        public ReadOnlyObservableCollection<BlockHistoryEntryModel> HistoryEntries { get; private set; }

        /// <summary>
        /// A true flag builds the entry locally and calls InitNew with this dialog's EntityId and
        /// this dialog as parent; a false flag lets ViewModelService.InitViewModel create it. The
        /// entry is added with this dialog as owner before it is returned.
        /// </summary>
        public BlockHistoryEntryModel CreateItemInHistoryEntries(bool localInitialization)
        {
            BlockHistoryEntryModel newItem;
            if (localInitialization)
            {
                newItem = new BlockHistoryEntryModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<BlockHistoryEntryModel>(this);
            }
            _historyEntries.Add(this, newItem);
            return newItem;
        }

        public void RemoveItemFromHistoryEntries(BlockHistoryEntryModel item)
        {
            _historyEntries.Remove(item);
        }
        /// <summary>
        /// The base children come first, followed by each history entry in list order.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_historyEntries);


            return children;
        }

        /// <summary>
        /// A child named HistoryEntries is cast and appended; any other name goes to the base
        /// class. In both cases the parent is set to this dialog afterward.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "HistoryEntries":
                    _historyEntries.Add((BlockHistoryEntryModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// The internal Name setter fires only on a difference; the entry list is then reconciled
        /// with the data's HistoryEntries.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (BlockHistoryDialogData)viewData;
            Name = data.Name;
            _historyEntries.CopyFromViewDataCollection(this, data.HistoryEntries);

        }

        /// <summary>
        /// Reports only this dialog's own id, and nothing while EntityId is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
    }
}
