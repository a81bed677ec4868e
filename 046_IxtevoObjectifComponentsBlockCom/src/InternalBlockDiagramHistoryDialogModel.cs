/*
 * Backs a history dialog for an internal block diagram, with a name, operation status flags, a
 * revision-in-progress flag and an observable list of InternalDiagramHistoryEntryModel children.
 * The private ViewModelCollection is the only store for entries. Callers see it through the
 * read-only HistoryEntries wrapper and change it only through CreateItemInHistoryEntries,
 * RemoveItemFromHistoryEntries, AddChild or CopyFromViewData. CopyFromViewData reads the name and
 * synchronizes the entry list from InternalBlockDiagramHistoryDialogData.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    [ViewModel(typeof(InternalBlockDiagramHistoryDialogData))]

    public  class InternalBlockDiagramHistoryDialogModel : ViewModel
    {
        /// <summary>Specifies the operation success status</summary>
        private bool _operationSucceeded;
        /// <summary>Specifies the operation failure status</summary>
        private bool _operationFailed;
        /// <summary>Specifies the operation status</summary>
        private string _operationStatus;
        /// <summary>
        /// Unlike the three operation properties above, this flag and Name are announced only when
        /// their value actually changes.
        /// </summary>
        private bool _isRevisionCommandWorking;
        private string _name;
        /// <summary>Property that indicates operation success</summary>
        public bool OperationSucceeded
        {
            get
            {
                return _operationSucceeded;
            }
            set
            {
                // There is no equality check, so assigning the same value still raises
                // OperationSucceeded; the same holds for OperationFailed and OperationStatus.
                _operationSucceeded = value;
                FirePropertyChanged("OperationSucceeded");
            }
        }

        /// <summary>Property that indicates operation failure</summary>
        public bool OperationFailed
        {
            get
            {
                return _operationFailed;
            }
            set
            {
                _operationFailed = value;
                FirePropertyChanged("OperationFailed");
            }
        }

        /// <summary>Property that indicates operation status</summary>
        public string OperationStatus
        {
            get
            {
                return _operationStatus;
            }
            set
            {
                _operationStatus = value;
                FirePropertyChanged("OperationStatus");
            }
        }

        public bool IsRevisionCommandWorking
        {
            get
            {
                return _isRevisionCommandWorking;
            }
            set
            {
                if (_isRevisionCommandWorking != value)
                {
                    _isRevisionCommandWorking = value;
                    FirePropertyChanged("IsRevisionCommandWorking");
                }
            }
        }

        /// <summary>
        /// Because it is wrapped by ReadOnlyObservableCollection, this collection must be an
        /// ObservableCollection, and the wrapper reflects its additions and removals.
        /// </summary>
        private readonly ViewModelCollection<InternalDiagramHistoryEntryModel> _historyEntries =
            new ViewModelCollection<InternalDiagramHistoryEntryModel>();

        public InternalBlockDiagramHistoryDialogModel()
        {
            // The wrapper is created once here and is never replaced by the class, so bindings to
            // HistoryEntries keep seeing the same instance.
            HistoryEntries = new ReadOnlyObservableCollection<InternalDiagramHistoryEntryModel>(_historyEntries);
        }

        public string Name
        {
            get
            {
                return _name;
            }
            // Only code in this assembly can set the name; the class sets it from
            // CopyFromViewData.
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        public ReadOnlyObservableCollection<InternalDiagramHistoryEntryModel> HistoryEntries { get; private set; }

        public InternalDiagramHistoryEntryModel CreateItemInHistoryEntries(bool localInitialization)
        {
            InternalDiagramHistoryEntryModel entry;
            // With localInitialization true, the entry is built here and initialized with this
            // dialog's EntityId and this dialog as parent. Otherwise ViewModelService initializes
            // it with this dialog as parent.
            if (localInitialization)
            {
                entry = new InternalDiagramHistoryEntryModel();
                entry.InitNew(EntityId, this);
            }
            else
            {
                entry = ViewModelService.InitViewModel<InternalDiagramHistoryEntryModel>(this);
            }
            // This overload of Add receives the dialog as well as the entry, whereas AddChild uses
            // the single-argument Add and parents the child separately.
            _historyEntries.Add(this, entry);
            return entry;
        }

        public void RemoveItemFromHistoryEntries(InternalDiagramHistoryEntryModel item)
        {
            // Removes the given entry from the underlying list, which the read-only wrapper then
            // reflects.
            _historyEntries.Remove(item);
        }

        /// <summary>
        /// Get all child view models of this view model
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var regular = base.GetChildren();
            // Appends every history entry after the base children, in collection order.
            regular.AddRange(_historyEntries.Cast<ViewModel>());
            return regular;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "HistoryEntries")
            {
                // Entries supplied by name are added to the private list, and the parent is set
                // after the branch.
                _historyEntries.Add((InternalDiagramHistoryEntryModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (InternalBlockDiagramHistoryDialogData)viewData;
            Name = data.Name;
            // The name is applied first, then the entry list is synchronized from the data's
            // HistoryEntries with this dialog passed along.
            _historyEntries.CopyFromViewDataCollection(this, data.HistoryEntries);
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }
        /// <summary>
        /// A plain auto-property: assigning it raises no change notification and it is not copied
        /// from view data.
        /// </summary>
        public ViewModel LastOpenedDiagram { get; set; }
    }
}
