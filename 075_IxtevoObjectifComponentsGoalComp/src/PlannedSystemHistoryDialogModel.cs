/*
 * Presents a dialog's planned-system history as a view model: a name, a list of child entry view
 * models, flags and a status text for an operation's outcome, and a flag for a running revision
 * command. CopyFromViewData sets Name and fills the entry list from view data. Entries can also be
 * added one at a time through CreateItemInHistoryEntries and removed through
 * RemoveItemFromHistoryEntries. All entries live in one private collection that the public
 * read-only HistoryEntries wraps, and the framework reaches them through GetChildren and AddChild.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels
{
    [ViewModel(typeof(PlannedSystemHistoryDialogData))]
    public class PlannedSystemHistoryDialogModel : ViewModel
    {
        #region _operationSucceeded
        private bool _operationSucceeded = false;

        /// <summary>
        /// Raises the change notification on every assignment, even when the value is unchanged,
        /// unlike Name and IsRevisionCommandWorking, which notify only on a real change.
        /// </summary>
        public bool OperationSucceeded
        {
            get
            {
                return _operationSucceeded;
            }
            set
            {
                _operationSucceeded = value;
                FirePropertyChanged("OperationSucceeded");
            }
        }
        #endregion
        #region _operationFailed
        private bool _operationFailed = false;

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
        #endregion
        #region _operationStatus
        private string _operationStatus = null;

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
        #endregion

        #region _name
        private string _name = null;
        public string Name
        {
            get
            {
                return _name;
            }
            // Only code in this assembly can set the name, and the notification fires only when
            // the new string differs, so reloading the same name raises nothing.
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged("Name");
                }
            }
        }
        #endregion

        #region HistoryEntries
        /// <summary>
        /// The only mutable list of entries, so every add or remove goes through it and
        /// HistoryEntries reflects the result.
        /// </summary>
        private readonly ViewModelCollection<PlannedSystemHistoryEntryViewModel> _historyEntries = new ViewModelCollection<PlannedSystemHistoryEntryViewModel>();
        public ReadOnlyObservableCollection<PlannedSystemHistoryEntryViewModel> HistoryEntries
        {
            get; private set;
        }

        /// <summary>
        /// With localInitialization true, the entry is built here and initialised by InitNew with
        /// this dialog's EntityId and this dialog as parent; otherwise ViewModelService creates it.
        /// Either way it is added to the list with this dialog as owner and returned.
        /// </summary>
        public PlannedSystemHistoryEntryViewModel CreateItemInHistoryEntries(bool localInitialization)
        {
            PlannedSystemHistoryEntryViewModel childModel;
            if (localInitialization)
            {
                childModel = new PlannedSystemHistoryEntryViewModel();
                childModel.InitNew(EntityId, this);
            }
            else
            {
                childModel = ViewModelService.InitViewModel<PlannedSystemHistoryEntryViewModel>(this, 0, null);
            }
            _historyEntries.Add(this, childModel);
            return childModel;
        }

        public void RemoveItemFromHistoryEntries(PlannedSystemHistoryEntryViewModel item)
        {
            _historyEntries.Remove(item);
        }

        #endregion HistoryEntries

        public PlannedSystemHistoryDialogModel()
        {
            // The read-only wrapper is built once over the private collection, so bindings see
            // every later change while outside code cannot add or remove items directly.
            HistoryEntries = new ReadOnlyObservableCollection<PlannedSystemHistoryEntryViewModel>(_historyEntries);
        }

        /// <summary>
        /// Appends every history entry to the base children so that framework passes which walk the
        /// tree also reach the entries.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_historyEntries.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// A "HistoryEntries" child goes into the entry list and any other name is passed to the
        /// base class; in every case the child's parent is then set to this dialog.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "HistoryEntries":
                    _historyEntries.Add((PlannedSystemHistoryEntryViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Name goes through its setter, so it notifies only if it changed; the collection itself
        /// then brings the entries in line with data.HistoryEntries.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            PlannedSystemHistoryDialogData data = (PlannedSystemHistoryDialogData)viewData;

            Name = data.Name;

            _historyEntries.CopyFromViewDataCollection(this, data.HistoryEntries);

        }

        /// <summary>
        /// Yields this dialog's own EntityId when it has one, and an empty sequence otherwise.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
{
            if (EntityId != null)
    {
                yield return EntityId;
            }
        }

        #region IsRevisionCommandWorking
        private bool _isRevisionCommandWorking = false;

        public bool IsRevisionCommandWorking
        {
            get { return _isRevisionCommandWorking; }
            set
            {
                // Only a real flip of the flag raises a notification, so setting true twice
                // produces one change event.
                if (_isRevisionCommandWorking != value)
                {
                    var oldValue = _isRevisionCommandWorking;
                    _isRevisionCommandWorking = value;
                    FirePropertyChanged("IsRevisionCommandWorking");
                }
            }
        }
        #endregion

    }
}
