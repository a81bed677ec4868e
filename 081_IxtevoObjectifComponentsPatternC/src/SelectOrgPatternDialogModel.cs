/*
 * Backs a dialog for choosing a pattern from a tree of packages. The package list loaded from view
 * data is wrapped read-only and also placed into an ObservableCompositeList exposed as
 * SubElements. After each load, and whenever UpdatePatterns is called, every
 * BrowserPatternViewModel returned by GetAllChildren(true) is told to update its configuration and
 * selection properties against this dialog. Selecting an element derives IsPatternSelected and a
 * computed IsSelectedPatternValid flag from the element's type and pattern flags.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Interfaces;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels
{
    [ViewModel(typeof(SelectOrgPatternDialogData))]
    public class SelectOrgPatternDialogModel : ViewModel, ISelectPatternDialogModel
    {
        private readonly ViewModelCollection<PatternVariationViewModel> _contextElementVariations = new ViewModelCollection<PatternVariationViewModel>();

        private readonly ViewModelCollection<PackageViewModel> _packages = new ViewModelCollection<PackageViewModel>();

        public SelectOrgPatternDialogModel()
        {
            Packages = new ReadOnlyObservableCollection<PackageViewModel>(_packages);
            ContextElementVariations = new ReadOnlyObservableCollection<PatternVariationViewModel>(_contextElementVariations);

            // Must run after Packages is assigned, because the composite list is built from that
            // wrapper instance.
            InitSubElements();
        }

        private AccessKind _contextElementAccessKind;
        public AccessKind ContextElementAccessKind
        {
            get { return _contextElementAccessKind; }
            // A plain notifying property with no validation; ContextElementStereoTypeHierarchy
            // works the same way.
            set
            {
                if (_contextElementAccessKind == value)
                {
                    return;
                }

                _contextElementAccessKind = value;
                FirePropertyChanged("ContextElementAccessKind");
            }
        }

        private string _contextElementStereoTypeHierarchy;
        public string ContextElementStereoTypeHierarchy
        {
            get { return _contextElementStereoTypeHierarchy; }
            set
            {
                if (_contextElementStereoTypeHierarchy == value)
                {
                    return;
                }

                _contextElementStereoTypeHierarchy = value;
                FirePropertyChanged("ContextElementStereoTypeHierarchy");
            }
        }

        public ReadOnlyObservableCollection<PatternVariationViewModel> ContextElementVariations { get; }

        /// <summary>
        /// An auto-property without change notification, so bindings are not told when it is
        /// reassigned.
        /// </summary>
        public ViewModel DisplayedChildViewModel { get; set; }

        private bool _isPatternSelected;
        public bool IsPatternSelected
        {
            get { return _isPatternSelected; }
            set
            {
                if (_isPatternSelected == value)
                {
                    return;
                }

                _isPatternSelected = value;
                FirePropertyChanged("IsPatternSelected");
            }
        }

        public bool IsSelectedPatternValid
        {
            get
            {
                // A null or non-pattern selection yields false; a pattern is valid when either
                // flag is set, e.g. extension false and refinement true gives true.
                var selectedPattern = SelectedElement as BrowserPatternViewModel;
                if (selectedPattern == null)
                {
                    return false;
                }

                return selectedPattern.CanBeExtensionPattern || selectedPattern.CanBeRefinementPattern;
            }
        }

        public ReadOnlyObservableCollection<PackageViewModel> Packages { get; private set; }

        private ViewModel _selectedElement;
        public ViewModel SelectedElement
        {
            get { return _selectedElement; }
            set
            {
                if (_selectedElement == value)
                {
                    return;
                }

                _selectedElement = value;
                // Any selection that is not a BrowserPatternViewModel, including null, clears
                // IsPatternSelected.
                IsPatternSelected = _selectedElement is BrowserPatternViewModel;
                FirePropertyChanged("SelectedElement");
                // IsSelectedPatternValid has no backing field, so its notification is raised here
                // whenever the selection changes.
                FirePropertyChanged("IsSelectedPatternValid");
            }
        }

        private ObservableCompositeList _subElements;
        public ObservableCompositeList SubElements
        {
            // Set once by InitSubElements in the constructor and never replaced, so listeners can
            // hold on to this instance.
            get { return _subElements; }
        }

        /// <summary>
        /// Starts at Stereotype until a caller changes it.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Stereotype;

        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get { return _subElementsSortCriteria; }
            set
            {
                if (_subElementsSortCriteria == value)
                {
                    return;
                }

                _subElementsSortCriteria = value;
                FirePropertyChanged("SubElementsSortCriteria");
            }
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                // Only the "Packages" name is routed here; every child, whichever branch it takes,
                // then gets this dialog as parent.
                case "Packages":
                    _packages.Add((PackageViewModel)childViewModel);
                    break;
                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // Packages are appended after the base children.
            children.AddRange(_packages.Cast<ViewModel>());

            return children;
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (SelectOrgPatternDialogData)viewData;

            // Packages are synchronized first, so the pattern pass below sees the newly loaded
            // tree.
            _packages.CopyFromViewDataCollection(this, data.Packages);
            foreach (var patternViewModel in GetAllChildren(true).OfType<BrowserPatternViewModel>())
            {
                patternViewModel.UpdateConfigurationAndSelectionProperties(this);
            }

            // Clears the selection after the load. If it was already null, the setter returns
            // early and no notifications fire; otherwise IsPatternSelected becomes false and both
            // selection notifications are raised.
            SelectedElement = null;
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        /// <summary>
        /// Exposes this model's InstanceId through ISelectPatternDialogModel.
        /// </summary>
        long ISelectPatternDialogModel.InstanceId => InstanceId;

        private void InitSubElements()
        {
            var subElements = new ObservableCompositeList();
            subElements.AddList(Packages);

            _subElements = subElements;
        }

        /// <summary>
        /// Repeats the per-pattern update done on load, without reloading packages or clearing
        /// SelectedElement.
        /// </summary>
        public void UpdatePatterns()
        {
            foreach (var patternViewModel in GetAllChildren(true).OfType<BrowserPatternViewModel>())
            {
                patternViewModel.UpdateConfigurationAndSelectionProperties(this);
            }
        }
    }
}
