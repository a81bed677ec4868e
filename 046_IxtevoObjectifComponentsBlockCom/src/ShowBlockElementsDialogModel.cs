using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels
{
    /// <summary>
    /// Dialog state for choosing which block elements to show. Entries is a read-only view over
    /// _entries, so children are added only through CreateItemInEntries, AddChild or
    /// CopyFromViewData.
    /// </summary>
    [ViewModel(typeof(ShowBlockElementsDialogData))]
    public class ShowBlockElementsDialogModel : ValidatingViewModel
    {
        private string _elementName;
        private ViewModel _ownerViewModel;
        private bool _isHideExistingContextEntries;
        private readonly ViewModelCollection<ShowBlockElementsEntryViewModel> _entries =
            new ViewModelCollection<ShowBlockElementsEntryViewModel>();
        /// <summary>
        /// Starts unchecked; null is the mixed state shown when only some entries are selected.
        /// </summary>
        private bool? _allElementsAreChecked = false;

        public ShowBlockElementsDialogModel()
        {
            Entries = new ReadOnlyObservableCollection<ShowBlockElementsEntryViewModel>(_entries);
        }

        #region ViewModel properties

        /// <summary>
        /// Gets or sets the owner view model (DiagramViewModel or GraphNodeViewModel).
        /// </summary>
        public ViewModel OwnerViewModel
        {
            get
            {
                return _ownerViewModel;
            }
            set
            {
                // Assigning the same owner again returns here, so it does not re-run the
                // hide-and-check pass and override the user's selection.
                if (_ownerViewModel == value)
                {
                    return;
                }
                _ownerViewModel = value;
                // Order matters: visibility is worked out against the new owner first, so
                // CheckVisibleEntries below only selects entries not already in the context. If
                // the flag is already true, the setter does nothing and visibility is not
                // recomputed.
                IsHideExistingContextEntries = true;
                CheckVisibleEntries();
            }
        }

        /// <summary>
        /// Gets the owner view model as DiagramViewModel, or null if owner is not DiagramViewModel.
        /// </summary>
        public DiagramViewModel OwnerAsDiagramViewModel => _ownerViewModel as DiagramViewModel;

        /// <summary>
        /// Gets the owner view model as GraphNodeViewModel, or null if owner is not GraphNodeViewModel.
        /// </summary>
        public GraphNodeViewModel OwnerAsGraphNodeViewModel => _ownerViewModel as GraphNodeViewModel;

        /// <summary>
        /// Gets or sets whether to hide existing context entries.
        /// </summary>
        public bool IsHideExistingContextEntries
        {
            get
            {
                return _isHideExistingContextEntries;
            }
            set
            {
                // The owner must be set before this turns true, because hiding looks up existing
                // elements through the owner and throws when it is null.
                if (_isHideExistingContextEntries != value)
                {
                    _isHideExistingContextEntries = value;
                    UpdateEntriesVisibility();
                    // Runs after visibility is updated so entries that have just been hidden are
                    // deselected too.
                    UncheckInvisibleEntries();
                    FirePropertyChanged(nameof(IsHideExistingContextEntries));
                }
            }
        }

        /// <summary>
        /// Updates the visibility of entries based on the IsHideExistingContextEntries flag.
        /// </summary>
        private void UpdateEntriesVisibility()
        {
            if (IsHideExistingContextEntries)
            {
                HideExistingContextEntries();
            }
            else
            {
                ShowAllEntries();
            }
            FirePropertyChanged(nameof(Entries));
        }

        /// <summary>
        /// Hides entries that already exist in the context (diagram or node).
        /// </summary>
        private void HideExistingContextEntries()
        {
            // Hiding is only meaningful against a diagram or node, so a missing owner is an error
            // rather than "nothing exists".
            if (OwnerViewModel == null)
            {
                throw new Exception(LocalizationService.BuildMessage("BlockComponent_Exceptions_DiagramViewModelMustBeSet"));
            }

            foreach (var entry in _entries)
            {
                bool elementExists = false;

                // A diagram matches on each top-level node's semantic element id. A node owner
                // matches on its sub-nodes instead. Any other owner type leaves every entry
                // visible.
                if (OwnerAsDiagramViewModel != null)
                {
                    elementExists = OwnerAsDiagramViewModel.Nodes.Any(node => node.SemanticElementId == entry.ElementId);
                }
                else if (OwnerAsGraphNodeViewModel != null)
                {
                    elementExists = OwnerAsGraphNodeViewModel.GetSubNodes().Any(node =>
                    {
                        // The subtype checks run before PortPartNodeViewModel, so the more
                        // specific port id is used when a node is one of these subtypes.
                        // Reordering them would compare against the wrong id.
                        if (node is StandardPortPartNodeViewModel standardPortPartNodeVM)
                        {
                            return standardPortPartNodeVM.StandardPortPart.StandardPortId == entry.ElementId;
                        }
                        else if (node is FlowPortPartNodeViewModel flowPortPartNodeVM)
                        {
                            return flowPortPartNodeVM.FlowPortPart.FlowPortId == entry.ElementId;
                        }
                        else if (node is PortPartNodeViewModel portPartNodeVM)
                        {
                            return portPartNodeVM.PortPart.PortId == entry.ElementId;
                        }
                        return node.SemanticElementId == entry.ElementId;
                    });
                }

                // An entry is visible only when no matching node exists yet. For example, a port
                // already drawn on the node gets IsVisible false.
                entry.IsVisible = !elementExists;
            }
        }

        /// <summary>
        /// Shows all entries.
        /// </summary>
        private void ShowAllEntries()
        {
            foreach (var entry in _entries)
            {
                entry.IsVisible = true;
            }
        }

        /// <summary>
        /// Gets or sets the element name filter.
        /// </summary>
        public string ElementName
        {
            get { return _elementName; }
            set
            {
                if (_elementName != value)
                {
                    // oldValue is never read here; the filter change only revalidates and
                    // notifies.
                    string oldValue = _elementName;
                    _elementName = value;
                    Validate();

                    FirePropertyChanged(nameof(ElementName));
                }
            }
        }

        /// <summary>
        /// Gets the entries (block elements).
        /// </summary>
        public ReadOnlyObservableCollection<ShowBlockElementsEntryViewModel> Entries { get; private set; }
        
        /// <summary>
        /// Creates a new item in Entries.
        /// </summary>
        public ShowBlockElementsEntryViewModel CreateItemInEntries(bool localInitialization)
        {
            ShowBlockElementsEntryViewModel entity;
            // With local initialization the entry is created here and given this dialog's
            // EntityId. Otherwise ViewModelService builds it.
            if (localInitialization)
            {
                entity = new ShowBlockElementsEntryViewModel();
                entity.InitNew(EntityId, this);
            }
            else
            {
                entity = ViewModelService.InitViewModel<ShowBlockElementsEntryViewModel>(this);
            }
            _entries.Add(this, entity);
            return entity;
        }

        /// <summary>
        /// Gets or sets whether all visible entries are checked.
        /// True = all checked, False = none checked, null = indeterminate.
        /// </summary>
        public bool? AllElementsAreChecked
        {
            get => _allElementsAreChecked;
            set
            {
                if (value == _allElementsAreChecked) return;

                // Handle state transition logic
                if (value == null && _allElementsAreChecked == true)
                {
                    value = false;
                }
                else if (value == null)
                {
                    // Null coming from false becomes true, so clicking an empty box selects all;
                    // null coming from the mixed state stays null.
                    if (_allElementsAreChecked == false)
                    {
                        value = true;
                    }
                }

                // A null value does nothing in ToggleAllElements. Whatever the requested value,
                // the stored state is then recomputed from the entries themselves.
                ToggleAllElements(value);
                UpdateAllElementsAreChecked();
                FirePropertyChanged(nameof(AllElementsAreChecked));
            }
        }

        /// <summary>
        /// Toggles selection for all visible entries.
        /// </summary>
        private void ToggleAllElements(bool? selected)
        {
            if (selected == null) return;

            if (selected == true)
            {
                // Selecting all affects only entries shown in the list, but clearing deselects
                // every entry, hidden ones included.
                foreach (var entry in Entries.Where(e => e.IsVisibleInList))
                {
                    entry.IsSelected = true;
                }
            }
            else
            {
                foreach (var entry in Entries)
                {
                    entry.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Updates the AllElementsAreChecked property based on current entry states.
        /// </summary>
        public void UpdateAllElementsAreChecked()
        {
            if (Entries == null)
            {
                _allElementsAreChecked = false;
                FirePropertyChanged(nameof(AllElementsAreChecked));
                return;
            }

            // Count > 0 guarantees that an empty list reads as unchecked (false) and never as
            // all-checked, since All on an empty sequence is true.
            var visibleEntries = Entries.Where(e => e.IsVisibleInList).ToList();
            bool allEntriesSelected = visibleEntries.Count > 0 && visibleEntries.All(e => e.IsSelected);
            // The all-selected test looks only at entries shown in the list, matching select-all.
            // The none-selected test looks at every entry, so a hidden selected entry leaves the
            // box in the mixed state when no visible entry is selected.
            bool noEntriesSelected = Entries.All(e => !e.IsSelected);

            if (allEntriesSelected)
            {
                _allElementsAreChecked = true;
            }
            else if (noEntriesSelected)
            {
                _allElementsAreChecked = false;
            }
            else
            {
                _allElementsAreChecked = null;
            }

            FirePropertyChanged(nameof(AllElementsAreChecked));
        }

        #endregion

        #region ViewModelParts implementations

        protected override void Validate()
        {
            ValidateElementName();
            ValidateEntries();
            ValidateOwnerViewModel();
            ValidateIsHideExistingContextEntries();
            ValidateAllElementsAreChecked();
        }

        private void ValidateElementName()
        {
            string validationError = null;
            SetValidationError(nameof(ElementName), validationError);
        }

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            // Entries are returned as children so the framework walks them along with the dialog.
            children.AddRange(_entries.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Adds a child view model to the appropriate collection.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(Entries))
            {
                _entries.Add((ShowBlockElementsEntryViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }
            // The parent is set on every path, including children added to base collections.
            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Copies data from a view data object to this view model.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            var showBlockElementsViewData = (ShowBlockElementsDialogData)viewData;

            ElementName = showBlockElementsViewData.ElementName;
            // The entries are loaded before visibility is computed. If the flag is already true,
            // the owner must be set by this point.
            _entries.CopyFromViewDataCollection(this, showBlockElementsViewData.Entries);

            UpdateEntriesVisibility();

            // The observer is attached last so that loading does not trigger a recompute per
            // entry, and later IsSelected changes keep the header checkbox in sync.
            _entries.Observe(this, UpdateAllElementsAreChecked, nameof(ShowBlockElementsEntryViewModel.IsSelected));
        }

        /// <summary>
        /// Copies data from this view model to a view data object.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            var showBlockElementsViewData = (ShowBlockElementsDialogData)viewData;

            showBlockElementsViewData.ElementName = ElementName;
            showBlockElementsViewData.Entries = _entries.GetViewDataCollection<ShowBlockElementsEntryViewData>();
        }

        /// <summary>
        /// Gets the entity IDs that should be observed for changes.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // A dialog with no EntityId yet observes nothing.
            if (EntityId != null)
                yield return EntityId;
        }

        /// <summary>
        /// Removes an item from the Entries collection.
        /// </summary>
        public void RemoveItemFromEntries(ShowBlockElementsEntryViewModel item)
        {
            _entries.Remove(item);
        }

        #endregion

        #region Private methods and validation

        private void ValidateOwnerViewModel()
        {
            string validationError = null;
            SetValidationError(nameof(OwnerViewModel), validationError);
        }
        
        private void ValidateIsHideExistingContextEntries()
        {
            string validationError = null;
            SetValidationError(nameof(IsHideExistingContextEntries), validationError);
        }
        
        private void ValidateEntries()
        {
            string validationError = null;
            SetValidationError(nameof(Entries), validationError);
        }

        private void ValidateAllElementsAreChecked()
        {
            string validationError = null;
            SetValidationError(nameof(AllElementsAreChecked), validationError);
        }

        /// <summary>
        /// Checks all entries that are visible.
        /// </summary>
        private void CheckVisibleEntries()
        {
            // Only entries that are currently visible are selected. Hidden ones keep their
            // previous selection.
            foreach (var entry in _entries)
            {
                if (entry.IsVisible)
                {
                    entry.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Unchecks entries that are invisible when dialog is in filtered mode.
        /// </summary>
        private void UncheckInvisibleEntries()
        {
            // When every entry is shown, nothing is hidden, so selections are left as they are.
            if (!IsHideExistingContextEntries)
            {
                return;
            }

            foreach (var entry in _entries)
            {
                if (!entry.IsVisible)
                {
                    entry.IsSelected = false;
                }
            }
        }

        #endregion
    }
}
