/*
 * Holds the state of a history dialog for a block diagram, loaded from
 * BlockDiagramHistoryDialogData. CopyFromViewData sets Name and syncs the private entry list,
 * which the read-only HistoryEntries view exposes. CreateItemInHistoryEntries and
 * RemoveItemFromHistoryEntries are the public ways to change that list. GetChildren and AddChild
 * let the base class walk and rebuild the entry tree. The operation flags and OperationStatus are
 * plain notifying properties for bindings.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [ViewModel(typeof(BlockDiagramHistoryDialogData))]
    public class BlockDiagramHistoryDialogModel : ViewModel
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
        /// Raises the change event on every assignment, even when the value is unchanged;
        /// OperationFailed and OperationStatus behave the same way.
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
        /// Unlike the operation flags, this notifies only on a real change, so setting true twice
        /// raises one event.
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
        /// Backing store for HistoryEntries; it is readonly, so the wrapper built in the
        /// constructor always points at this list.
        /// </summary>
        private readonly ViewModelCollection<BlockDiagramHistoryEntryModel> _historyEntries = new ViewModelCollection<BlockDiagramHistoryEntryModel>();
        #region Constructors

        public BlockDiagramHistoryDialogModel()
        {
            // The read-only wrapper reflects later adds and removes on _historyEntries but gives
            // binders no way to modify the list.
            HistoryEntries = new ReadOnlyObservableCollection<BlockDiagramHistoryEntryModel>(_historyEntries);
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

        public ReadOnlyObservableCollection<BlockDiagramHistoryEntryModel> HistoryEntries { get; private set; }

        /// <summary>
        /// With localInitialization true, the entry is built here and InitNew gives it this
        /// dialog's EntityId and this dialog as parent; otherwise ViewModelService.InitViewModel
        /// sets it up. Either way it is appended through the owner-taking Add overload and
        /// returned.
        /// </summary>
        public BlockDiagramHistoryEntryModel CreateItemInHistoryEntries(bool localInitialization)
        {
            BlockDiagramHistoryEntryModel newItem;
            if (localInitialization)
            {
                newItem = new BlockDiagramHistoryEntryModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<BlockDiagramHistoryEntryModel>(this);
            }
            _historyEntries.Add(this, newItem);
            return newItem;
        }

        public void RemoveItemFromHistoryEntries(BlockDiagramHistoryEntryModel item)
        {
            _historyEntries.Remove(item);
        }
        /// <summary>
        /// Appends every history entry after the base children, so tree walks reach each entry.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_historyEntries);


            return children;
        }

        /// <summary>
        /// Entries restored under the name HistoryEntries go into the private list; whichever
        /// branch runs, the child then gets this dialog as its parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "HistoryEntries":
                    _historyEntries.Add((BlockDiagramHistoryEntryModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Name goes through its setter, so the event fires only if the name differs; the entries
        /// are then synced from the data's HistoryEntries.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (BlockDiagramHistoryDialogData)viewData;
            Name = data.Name;
            _historyEntries.CopyFromViewDataCollection(this, data.HistoryEntries);

        }

        /// <summary>
        /// Yields nothing when EntityId is null, otherwise just this dialog's own id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        /// <summary>
        /// Plain auto-property: it raises no change event, and GetChildren does not list it.
        /// </summary>
        public ViewModel LastOpenedDiagram { get; set; }
    }
}
