/*
 * Backs a dialog that lists the context entries of a diagram element and lets the user pick which
 * ones to add, working in one of two modes. With no LinkContextNodeViewModel it shows context
 * nodes, and hiding existing entries removes those whose other element is already on
 * DiagramViewModel. With a link context node set, it shows context links and keeps only entries
 * whose other element is on that node's own diagram. Entries are loaded from and written back to
 * ShowNodeContextDialogData. Each change of mode or flag recomputes every entry's IsVisible before
 * selections are cleared or set, and AllElementsAreChecked is a three-state summary kept in step
 * with entry selection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels
{
    [ViewModel(typeof (ShowNodeContextDialogData))]
    public class ShowNodeContextDialogModel : ValidatingViewModel
    {
        private string _elementName;
        /// <summary>
        /// The only mutable store of entries; outside code changes it only through the
        /// Create/Remove methods, AddChild and CopyFromViewData.
        /// </summary>
        private readonly ViewModelCollection<ShowNodeContextEntryViewModel> _entries = new ViewModelCollection<ShowNodeContextEntryViewModel>();
        private bool _isHideExistingContextEntries;
        private GraphNodeViewModel _linkContextNodeViewModel;
        private bool _isOwnerColumnVisible;
        /// <summary>
        /// Starts unchecked, which matches the summary computed for an empty list.
        /// </summary>
        private bool? _allElementsAreChecked = false;

        public ShowNodeContextDialogModel()
        {
            // The read-only wrapper reflects later additions and removals on _entries, so it is
            // created once here and never replaced.
            Entries = new ReadOnlyObservableCollection<ShowNodeContextEntryViewModel>(_entries);
        }

        public ReadOnlyObservableCollection<ShowNodeContextEntryViewModel> Entries { get; private set; }

        /// <summary>
        /// Creates an entry, either initialised locally against this model's EntityId or through
        /// ViewModelService, appends it to the list and returns it so the caller can fill it in.
        /// </summary>
        public ShowNodeContextEntryViewModel CreateItemInContextNodeViews(bool localInitialization)
        {
            ShowNodeContextEntryViewModel value;
            if (localInitialization)
            {
                value = new ShowNodeContextEntryViewModel();
                value.InitNew(EntityId, this);
            }
            else
            {
                value = ViewModelService.InitViewModel<ShowNodeContextEntryViewModel>(this);
            }

            _entries.Add(value);
            return value;
        }

        public void RemoveItemFromContextNodeViews(ShowNodeContextEntryViewModel item)
        {
            _entries.Remove(item);
        }

        /// <summary>
        /// Each of these checks hands a null message to SetValidationError for its own property.
        /// </summary>
        protected override void Validate()
        {
            ValidateEntries();
            ValidateElementName();
            ValidateDiagramViewModel();
            ValidateIsHideExistingContextEntries();
            ValidateIsOwnerColumnVisible();
            ValidateLinkContextNodeViewModel();
            ValidateAllElementsAreChecked();
        }

        private void ValidateContextNodeViews()
        {
            string errorMessage = null;
            SetValidationError("ContextNodeViews", errorMessage);
        }

        /// <summary>
        /// Entries are reported as children after whatever the base class lists.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_entries);

            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            switch (propertyName)
            {
                case "Entries":
                    _entries.Add((ShowNodeContextEntryViewModel) childViewModel);
                    break;

                default:
                    base.AddChild(childViewModel, propertyName);
                    break;
            }

            // Every child, whichever branch stored it, gets this model as its parent.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (ShowNodeContextDialogData) viewData;
            ElementName = data.ElementName;
            IsOwnerColumnVisible = data.IsOwnerColumnVisible;
            _entries.CopyFromViewDataCollection(this, data.Entries);
            // Visibility is recomputed as soon as the entries are replaced; in node mode with
            // hiding on, this throws if DiagramViewModel is not yet set.
            UpdateEntriesVisibility();
            // Registered after loading, so later IsSelected changes on any entry refresh
            // AllElementsAreChecked.
            _entries.Observe(this, UpdateAllElementsAreChecked, nameof(ShowNodeContextEntryViewModel.IsSelected));
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (ShowNodeContextDialogData) viewData;
            data.ElementName = ElementName;
            data.IsOwnerColumnVisible = IsOwnerColumnVisible;
            // Only the name, the owner-column flag and the entries go into view data; the mode
            // flag, DiagramViewModel and the link context node stay on this model.
            data.Entries = _entries.GetViewDataCollection<ShowNodeContextEntryViewData>();
        }

        /// <summary>
        /// Yields nothing when EntityId is null, otherwise exactly this model's own id.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        public ShowNodeContextEntryViewModel CreateItemInContextNodes(bool localInitialization)
        {
            ShowNodeContextEntryViewModel value;
            if (localInitialization)
            {
                value = new ShowNodeContextEntryViewModel();
                value.InitNew(EntityId, this);
            }
            else
            {
                value = ViewModelService.InitViewModel<ShowNodeContextEntryViewModel>(this);
            }

            _entries.Add(value);
            return value;
        }

        public void RemoveItemFromContextNodes(ShowNodeContextEntryViewModel item)
        {
            _entries.Remove(item);
        }

        private void ValidateContextNodes()
        {
            string errorMessage = null;
            SetValidationError("ContextNodes", errorMessage);
        }

        public ShowNodeContextEntryViewModel CreateItemInEntries(bool localInitialization)
        {
            ShowNodeContextEntryViewModel value;
            if (localInitialization)
            {
                value = new ShowNodeContextEntryViewModel();
                value.InitNew(EntityId, this);
            }
            else
            {
                value = ViewModelService.InitViewModel<ShowNodeContextEntryViewModel>(this);
            }

            // Unlike the two methods above, this uses the Add overload that also takes this model.
            _entries.Add(this, value);
            return value;
        }

        public void RemoveItemFromEntries(ShowNodeContextEntryViewModel item)
        {
            _entries.Remove(item);
        }

        public string ElementName
        {
            get
            {
                return _elementName;
            }
            set
            {
                // The guard skips validation and notification when the value does not change.
                if (_elementName != value)
                {
                    _elementName = value;
                    Validate();
                    FirePropertyChanged(nameof(ElementName));
                }
            }
        }

        private void ValidateElementName()
        {
            string errorMessage = null;
            SetValidationError("ElementName", errorMessage);
        }

        public DiagramViewModel DiagramViewModel { get; set; }

        /// <summary>
        /// Link mode is decided solely by whether a link context node is set.
        /// </summary>
        public bool IsShowContextLinksDialog => LinkContextNodeViewModel != null;

        public GraphNodeViewModel LinkContextNodeViewModel
        {
            get => _linkContextNodeViewModel;
            set
            {
                _linkContextNodeViewModel = value;
                // Opening the dialog for a link context always switches to hiding existing
                // entries. It then preselects every entry that remains visible.
                // CheckVisibleEntries relies on IsVisible having already been recomputed for the
                // new link context node.
                IsHideExistingContextEntries = true;
                // If hiding was already on, the assignment above does nothing, so this call is
                // what recomputes visibility for the new node. Setting the property to null
                // switches to node mode with hiding on, which throws unless DiagramViewModel is
                // set.
                UpdateEntriesVisibility();
                UncheckInvisibleEntries();
                CheckVisibleEntries();
                FirePropertyChanged(nameof(LinkContextNodeViewModel));
                // The derived flag has no setter of its own, so its change is announced here.
                FirePropertyChanged(nameof(IsShowContextLinksDialog));
            }
        }

        public bool IsHideExistingContextEntries
        {
            get
            {
                return _isHideExistingContextEntries;
            }
            set
            {
                if (_isHideExistingContextEntries != value)
                {
                    _isHideExistingContextEntries = value;
                    // Visibility is recomputed in both directions, but only turning hiding on
                    // clears selections, because UncheckInvisibleEntries returns early otherwise.
                    UpdateEntriesVisibility();
                    UncheckInvisibleEntries();

                    FirePropertyChanged(nameof(IsHideExistingContextEntries));
                }
            }
        }

        private void UncheckInvisibleEntries()
        {
            // Turning hiding off leaves every selection as it was.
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

        private void CheckVisibleEntries()
        {
            // Hidden entries keep their current selection; only visible ones are forced on.
            foreach (var entry in _entries)
            {
                if (entry.IsVisible)
                {
                    entry.IsSelected = true;
                }
            }
        }

        private void UpdateEntriesVisibility()
        {
            // The link context node alone chooses which visibility rule applies.
            if (LinkContextNodeViewModel != null)
            {
                UpdateEntriesVisibilityForShowContextLinks();
            }
            else
            {
                UpdateEntriesVisibilityForShowContextNodes();
            }

            // Raised on the same collection instance so bindings re-read each entry's IsVisible.
            FirePropertyChanged(nameof(Entries));
        }

        private void UpdateEntriesVisibilityForShowContextLinks()
        {
            if (IsHideExistingContextEntries)
            {
                // Collects the semantic elements of the edges already attached to the link node. A
                // plain edge or a unique part adds one element, a shared multi-edge part may add
                // several, and any other part type adds nothing.
                var existingLinkParts = LinkContextNodeViewModel.GetEdgeParts();
                var existingSemanticElements = new List<ViewModel>();
                foreach (var existingLinkPart in existingLinkParts)
                {
                    switch (existingLinkPart)
                    {
                        case GraphEdgeViewModel edgeViewModel:
                            existingSemanticElements.Add(edgeViewModel.SemanticElement);
                            break;
                        case MultiEdgeUniquePartViewModel multiEdgeUniquePartViewModel:
                            existingSemanticElements.Add(multiEdgeUniquePartViewModel.SemanticElement);
                            break;
                        case MultiEdgeSharedPartViewModel multiEdgeSharedPartViewModel:
                            existingSemanticElements.AddRange(multiEdgeSharedPartViewModel.GetSemanticElements());
                            break;
                    }
                }

                foreach (var entry in _entries)
                {
                    // A link needs its other end on the diagram, so the other element must appear
                    // as a top-level node, or a sub node of one, in the link node's own diagram.
                    var isOtherElementInDiagram = LinkContextNodeViewModel.ParentDiagram
                        .Nodes.Any(n => n.SemanticElementId == entry.OtherElementId 
                                        || n.GetSubNodes().Any(subNode => subNode.SemanticElementId == entry.OtherElementId));
                    // A relationship counts as already drawn when an existing edge's semantic
                    // element has an id equal to RelationshipId, ignoring version; null elements
                    // and null ids are skipped.
                    var isContextlinkExistingInDiagram =  existingSemanticElements
                        .Any(se => se != null 
                                   && se.EntityId != null 
                                   && se.EntityId.EqualsIgnoreVersion(entry.RelationshipId));
                    // Example: other element X is a sub node on the diagram, relationship R is not
                    // among the edges and IsVisibleInContext is true, so the entry is visible; if
                    // R were already drawn it would be hidden.
                    entry.IsVisible = isOtherElementInDiagram && !isContextlinkExistingInDiagram && entry.IsVisibleInContext;
                }
            }
            else
            {
                foreach (var entry in this._entries)
                {
                    var isOtherElementInDiagram = LinkContextNodeViewModel.ParentDiagram
                        .Nodes.Any(n => n.SemanticElementId == entry.OtherElementId
                                        || n.GetSubNodes().Any(subNode => subNode.SemanticElementId == entry.OtherElementId));
                    // Without hiding, links that are already drawn stay listed, but the other end
                    // must still be on the diagram.
                    entry.IsVisible = isOtherElementInDiagram && entry.IsVisibleInContext;
                }
            }
        }

        /// <summary>
        /// Node mode applies the opposite test to link mode: an entry is hidden when its other
        /// element is already on the diagram.
        /// </summary>
        private void UpdateEntriesVisibilityForShowContextNodes()
        {
            if (IsHideExistingContextEntries)
            {
                // Only this branch needs DiagramViewModel; link mode uses the link node's
                // ParentDiagram instead.
                if (DiagramViewModel == null)
                {
                    throw new Exception("DiagramViewModel must be set when IsHideExistingContextEntries is set.");
                }

                foreach (var entry in _entries)
                {
                    var isEntryInDiagram = DiagramViewModel.Nodes.Any(n => n.SemanticElementId == entry.OtherElementId 
                                                                           || n.GetSubNodes().Any(subNode => subNode.SemanticElementId == entry.OtherElementId));
                    // Example: if other element X appears as a sub node of any diagram node, the
                    // entry is hidden even when IsVisibleInContext is true.
                    entry.IsVisible = !isEntryInDiagram && entry.IsVisibleInContext;
                }
            }
            else
            {
                foreach (var entry in _entries)
                {
                    // With hiding off, no diagram lookup is made and context visibility alone
                    // decides.
                    entry.IsVisible = entry.IsVisibleInContext;
                }
            }
        }

        private void ValidateDiagramViewModel()
        {
            string errorMessage = null;
            SetValidationError("DiagramViewModel", errorMessage);
        }

        private void ValidateIsHideExistingContextEntries()
        {
            string errorMessage = null;
            SetValidationError("IsHideExistingContextEntries", errorMessage);
        }

        public bool IsOwnerColumnVisible
        {
            get
            {
                return _isOwnerColumnVisible;
            }
            set
            {
                if (_isOwnerColumnVisible != value)
                {
                    _isOwnerColumnVisible = value;
                    Validate();
                    FirePropertyChanged(nameof(IsOwnerColumnVisible));
                }
            }
        }

        private void ValidateIsOwnerColumnVisible()
        {
            string errorMessage = null;
            SetValidationError("IsOwnerColumnVisible", errorMessage);
        }

        private void ValidateEntries()
        {
            string errorMessage = null;
            SetValidationError("Entries", errorMessage);
        }

        private void ValidateLinkContextNodeViewModel()
        {
            string errorMessage = null;
            SetValidationError("LinkContextNodeViewModel", errorMessage);
        }

        public bool? AllElementsAreChecked
        {
            get => _allElementsAreChecked;
            set
            {
                // Equal values, including null requested while already null, leave the state and
                // all selections untouched.
                if (_allElementsAreChecked == value)
                {
                    return;
                }

                // A null request is flipped to the opposite of the current state, so
                // ToggleAllElements always receives a concrete value from here; for example, null
                // while true becomes false and deselects everything.
                if (value == null && _allElementsAreChecked == true)
                {
                    value = false;
                }
                else if (value == null && _allElementsAreChecked == false)
                {
                    value = true;
                }

                ToggleAllElements(value);
                // The stored value is recomputed from the real selections rather than taken from
                // the request. Example: with three entries and two of them IsVisibleInList,
                // selecting all selects two, and the summary becomes null rather than true.
                UpdateAllElementsAreChecked();
                FirePropertyChanged(nameof(AllElementsAreChecked));
            }
        }
        
        private void ToggleAllElements(bool? selected)
        {
            if (!selected.HasValue)
            {
                return;
            }

            if (selected.Value)
            {
                // Selecting affects only entries shown in the list, while deselecting below clears
                // every entry.
                foreach (ShowNodeContextEntryViewModel entry in Entries.Where(e => e.IsVisibleInList))
                {
                    entry.IsSelected = true;
                }
            }
            else
            {
                foreach (ShowNodeContextEntryViewModel entry in Entries)
                {
                    entry.IsSelected = false;
                }
            }
        }
        
        public void UpdateAllElementsAreChecked()
        {
            // A missing collection is reported as unchecked.
            if (Entries == null)
            {
                _allElementsAreChecked = false;
                FirePropertyChanged(nameof(AllElementsAreChecked));
                return;
            }

            // The Count check keeps an empty list from counting as all selected; All on an empty
            // list is true, so noEntrySelected makes the summary false.
            var allEntriesSelected = Entries.Count > 0 && Entries.All(e => e.IsSelected);
            var noEntrySelected = Entries.All(e => !e.IsSelected);
            
            if (allEntriesSelected)
            {
                _allElementsAreChecked = true;
            }
            else if (noEntrySelected)
            {
                _allElementsAreChecked = false;
            }
            else
            {
                // Some entries are selected and some are not, so the summary is indeterminate.
                _allElementsAreChecked = null;
            }

            FirePropertyChanged(nameof(AllElementsAreChecked));
        }

        private void ValidateAllElementsAreChecked()
        {
            string errorMessage = null;
            SetValidationError("AllElementsAreChecked", errorMessage);
        }
    }
}
