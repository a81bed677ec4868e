/*
 * Holds what an artifact history dialog shows: a name, a list of history entry view models and
 * some operation status flags. Entries arrive in two ways: CreateItemInHistoryEntries adds one at
 * a time, and CopyFromViewData replaces Name and feeds the data's entry collection into the
 * private list. Callers only see HistoryEntries, a read-only wrapper over that same private list,
 * so every add or remove shows through it. GetChildren and AddChild expose and restore the entries
 * as child view models, and GetObservedEntityIds reports only the dialog's own entity id.
 */
using Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewDatas;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewModels
{
    /// <summary>
    /// The attribute pairs this view model with ArtifactHistoryDialogData, which is the type
    /// CopyFromViewData casts its argument to.
    /// </summary>
    [ViewModel(typeof(ArtifactHistoryDialogData))]
    public class ArtifactHistoryDialogModel : ViewModel
    {
        /// <summary>
        /// The setter is internal and raises the change event only when the new string differs, so
        /// copying an unchanged name from view data fires nothing.
        /// </summary>
        public string Name
        {
            get { return _name; }
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Backing list for HistoryEntries; it is readonly so the wrapper built in the constructor
        /// always wraps this one instance.
        /// </summary>
        private readonly ViewModelCollection<ArtifactHistoryEntryViewModel> _historyEntries = new ViewModelCollection<ArtifactHistoryEntryViewModel>();
        public ReadOnlyObservableCollection<ArtifactHistoryEntryViewModel> HistoryEntries { get; private set; }

        /// <summary>
        /// When localInitialization is true, the entry is constructed here and given this dialog's
        /// EntityId with this as parent; otherwise ViewModelService builds it. In both cases it is
        /// added to the list with this dialog as owner and then returned.
        /// </summary>
        public ArtifactHistoryEntryViewModel CreateItemInHistoryEntries(bool localInitialization)
        {
            ArtifactHistoryEntryViewModel item;
            if (localInitialization)
            {
                item = new ArtifactHistoryEntryViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                item = Ixtevo.RiaFramework.RiaViewModel.ViewModelService.InitViewModel<ArtifactHistoryEntryViewModel>(this);
            }
            _historyEntries.Add(this, item);
            return item;
        }

        /// <summary>
        /// Removes the entry from the backing list only, and the read-only wrapper reflects the
        /// removal at once.
        /// </summary>
        public void RemoveItemFromHistoryEntries(ArtifactHistoryEntryViewModel item)
        {
            _historyEntries.Remove(item);
        }

        public ArtifactHistoryDialogModel()
        {
            // The wrapper must be created here, because HistoryEntries stays null until the
            // constructor runs.
            HistoryEntries = new ReadOnlyObservableCollection<ArtifactHistoryEntryViewModel>(_historyEntries);
        }

        /// <summary>
        /// Returns the base children followed by every history entry, in list order.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var resultChildren = base.GetChildren();
            resultChildren.AddRange(_historyEntries.Cast<ViewModel>());
            return resultChildren;
        }

        /// <summary>
        /// Only the name "HistoryEntries" routes the child into the list; the cast throws if that
        /// child is not an ArtifactHistoryEntryViewModel. Every other name goes to the base class,
        /// and the parent is set after either branch.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "HistoryEntries":
                    {
                        _historyEntries.Add((ArtifactHistoryEntryViewModel) childViewModel);
                        break;
                    }
                default:
                    {
                        base.AddChild(childViewModel, propertyName);
                        break;
                    }
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// The cast throws if the data is not ArtifactHistoryDialogData. Only Name and the entries
        /// are copied; the operation flags keep their current values.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ArtifactHistoryDialogData realViewData = (ArtifactHistoryDialogData) viewData;
            Name = realViewData.Name;
            _historyEntries.CopyFromViewDataCollection(this, realViewData.HistoryEntries);
        }

        /// <summary>
        /// Yields nothing while EntityId is null, otherwise exactly that one id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

        }

        /// <summary>
        /// This setter, like OperationFailed and OperationStatus, fires its event on every
        /// assignment, even when the value is the same.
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
        /// Unlike the three operation properties, this fires only when the flag actually changes.
        /// </summary>
        public bool IsRevisionCommandWorking
        {
            get { return _isRevisionCommandWorking; }
            set
            {
                if (_isRevisionCommandWorking != value)
                {
                    bool oldValue = _isRevisionCommandWorking;
                    _isRevisionCommandWorking = value;
                    FirePropertyChanged("IsRevisionCommandWorking");
                }
            }
        }

        private string _name;
        private bool _operationSucceeded;
        private bool _operationFailed;
        private string _operationStatus;
        private bool _isRevisionCommandWorking;
    }
}
