using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
    /// <summary>
    /// Dialog model for a package's history; it holds the status flags and a list of history
    /// entries.
    /// </summary>
    [ViewModel(typeof(PackageHistoryDialogData))]
    public class PackageHistoryDialogModel : ViewModel
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public PackageHistoryDialogModel()
        {
            // The public view is read-only and wraps the private collection, so changes made
            // through the Create and Remove methods reach bindings through the same instance.
            HistoryEntries =
                new ReadOnlyObservableCollection<PackageHistoryEntryViewModel>(_historyEntries);
        }

        #region Indicator Property

        public bool OperationSucceeded
        {
            get => _operationSucceeded;
            // There is no equality check here, so assigning the same value still raises
            // PropertyChanged, for example to refresh a bound indicator.
            set
            {
                _operationSucceeded = value;
                FirePropertyChanged(nameof(OperationSucceeded));
            }
        }

        public bool OperationFailed
        {
            get => _operationFailed;
            set
            {
                _operationFailed = value;
                FirePropertyChanged(nameof(OperationFailed));
            }
        }

        public string OperationStatus
        {
            get => _operationStatus;
            // Like the flags above, every assignment notifies, even when the status text is
            // unchanged.
            set
            {
                _operationStatus = value;
                FirePropertyChanged(nameof(OperationStatus));
            }
        }

        public bool IsRevisionCommandWorking
        {
            get => _isRevisionCommandWorking;
            set
            {
                // Unlike the other indicators, this flag notifies only on an actual change.
                if (_isRevisionCommandWorking != value)
                {
                    _isRevisionCommandWorking = value;
                    FirePropertyChanged(nameof(IsRevisionCommandWorking));
                }
            }
        }

        #endregion

        #region Properties Name

        /// <summary>
        /// Name of the package diagram
        /// </summary>
        public string Name
        {
            get => _name;
            internal set
            {
                if (_name != value)
                {
                    _name = value;
                    FirePropertyChanged(nameof(Name));
                }
            }
        }
        #endregion

        /// <summary>
        /// History entries
        /// </summary>
        public ReadOnlyObservableCollection<PackageHistoryEntryViewModel> HistoryEntries { get; private set; }

        private readonly ViewModelCollection<PackageHistoryEntryViewModel> _historyEntries = new ViewModelCollection<PackageHistoryEntryViewModel>();

        /// <summary>
        /// Create item in history entries
        /// </summary>
        /// <param name="localInitialization">
        /// If set to "true" then item will be initialized locally
        /// </param>
        /// <returns>
        /// Returns the created item
        /// </returns>
        public PackageHistoryEntryViewModel CreateItemInHistoryEntries(bool localInitialization)
        {
            PackageHistoryEntryViewModel newItem;
            // Local initialization builds the entry here with the dialog's EntityId; otherwise the
            // view model service creates and initializes it.
            if (localInitialization)
            {
                newItem = new PackageHistoryEntryViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<PackageHistoryEntryViewModel>(this);
            }
            // The two-argument Add receives the owner, while AddChild below uses the one-argument
            // form and then sets the parent itself.
            _historyEntries.Add(this, newItem);
            return newItem;
        }

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // History entries are reported as children after those from the base class.
            children.AddRange(_historyEntries.Cast<ViewModel>());
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                // Children registered under the HistoryEntries property name go into the entry
                // list, and any other name is handed to the base class.
                case nameof(HistoryEntries):
                    _historyEntries.Add((PackageHistoryEntryViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // The parent is set after either branch, so children handled by the base class are
            // parented here too.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copy data from view data
        /// </summary>
        /// <param name="viewData">The source view data</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var vd = (PackageHistoryDialogData)viewData;
            Name = vd.Name;
            // Entries come only from view data; the class has no CopyToViewData, so entry changes
            // are never written back from here.
            _historyEntries.CopyFromViewDataCollection(this, vd.HistoryEntries);
        }

        /// <summary>
        /// Remove item from history entries
        /// </summary>
        /// <param name="item">
        /// Item to remove
        /// </param>
        public void RemoveItemFromHistoryEntries(PackageHistoryEntryViewModel item)
        {
            _historyEntries.Remove(item);
        }

        /// <summary>
        /// Retrieve all objects the view model depends of
        /// </summary>
        /// <returns>List of objects contents of which view model depends(could empty but never null)</returns>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Only the dialog's own entity is watched; the entries watch their own ids.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        #region Fields

        #region Object scalar fields

        /// <summary>
        /// Interne Feldvariable für die Eigenschaft <see cref="Name"/>.
        /// </summary>
        private string _name;
        #endregion Fields

        #region Properties

        #region Indicator Properties

        /// <summary>
        /// Interne Feldvariable für die Eigenschaft <see cref="OperationSucceeded"/>.
        /// </summary>
        private bool _operationSucceeded;

        /// <summary>
        /// Interne Feldvariable für die Eigenschaft <see cref="OperationFailed"/>.
        /// </summary>
        private bool _operationFailed;

        /// <summary>
        /// Interne Feldvariable für die Eigenschaft <see cref="OperationStatus"/>.
        /// </summary>
        private string _operationStatus;

        /// <summary>
        /// Interne Feldvariable für die Eigenschaft <see cref="IsRevisionCommandWorking"/>.
        /// </summary>
        private bool _isRevisionCommandWorking;
        #endregion
        #endregion
        #endregion
    }
}
