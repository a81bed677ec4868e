using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels
{
    /// <summary>
    /// Dialog model for a package diagram's history; apart from its types and LastOpenedDiagram it
    /// mirrors the package history dialog.
    /// </summary>
    [ViewModel(typeof(PackageDiagramHistoryDialogData))]
    public class PackageDiagramHistoryDialogModel : ViewModel
    {
        /// <summary>
        /// Konstruktor
        /// </summary>
        public PackageDiagramHistoryDialogModel()
        {
            // The read-only wrapper shares the private collection, so changes made through the
            // methods below are visible to bindings.
            HistoryEntries =
                new ReadOnlyObservableCollection<PackageDiagramHistoryEntryViewModel>(_historyEntries);
        }

        #region Indicator Property

        public bool OperationSucceeded
        {
            get => _operationSucceeded;
            set
            {
                // Every assignment notifies, even when the value is unchanged.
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
                // This flag notifies only on change, unlike the other indicators.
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
        public ReadOnlyObservableCollection<PackageDiagramHistoryEntryViewModel> HistoryEntries { get; private set; }

        private readonly ViewModelCollection<PackageDiagramHistoryEntryViewModel> _historyEntries = new ViewModelCollection<PackageDiagramHistoryEntryViewModel>();

        /// <summary>
        /// Create item in history entries
        /// </summary>
        /// <param name="localInitialization">
        /// If set to "true" then item will be initialized locally
        /// </param>
        /// <returns>
        /// Returns the created item
        /// </returns>
        public PackageDiagramHistoryEntryViewModel CreateItemInHistoryEntries(bool localInitialization)
        {
            PackageDiagramHistoryEntryViewModel newItem;
            // When initialized locally, the new entry is created with the dialog's EntityId;
            // otherwise the view model service creates it with this dialog as context.
            if (localInitialization)
            {
                newItem = new PackageDiagramHistoryEntryViewModel();
                newItem.InitNew(EntityId, this);
            }
            else
            {
                newItem = ViewModelService.InitViewModel<PackageDiagramHistoryEntryViewModel>(this);
            }
            // The entry is added with this dialog as owner before being returned, so the caller
            // always gets an entry that is already in the list.
            _historyEntries.Add(this, newItem);
            return newItem;
        }

        /// <summary>
        /// Remove item from history entries
        /// </summary>
        /// <param name="item">
        /// Item to remove
        /// </param>
        public void RemoveItemFromHistoryEntries(PackageDiagramHistoryEntryViewModel item)
        {
            _historyEntries.Remove(item);
        }

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // The base class children come first, followed by every history entry.
            children.AddRange(_historyEntries.Cast<ViewModel>());
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case nameof(HistoryEntries):
                    _historyEntries.Add((PackageDiagramHistoryEntryViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }
            // The parent is set here even for children the base class handles.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copy data from view data
        /// </summary>
        /// <param name="viewData">The source view data</param>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var vd = (PackageDiagramHistoryDialogData)viewData;
            Name = vd.Name;
            // History entries are loaded from view data only, and the class never writes them
            // back.
            _historyEntries.CopyFromViewDataCollection(this, vd.HistoryEntries);
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Only the dialog's own id is observed, and a null id gives an empty sequence.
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

        /// <summary>
        /// Auto implemeted property for <see cref="LastOpenedDiagram"/>
        /// </summary>
        public ViewModel LastOpenedDiagram { get; set; }
        #endregion
        #endregion
    }
}
