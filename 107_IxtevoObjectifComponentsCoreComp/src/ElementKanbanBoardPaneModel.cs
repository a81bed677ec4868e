/*
 * Backs a kanban board pane: it holds the board's state groups, its elements (the cards) and one
 * per-user settings child, loads them from view data and writes them back. Loading runs through
 * CopyFromViewData, and CopyToViewData writes back. Changes to an element's CurrentStateId raise
 * change notifications for StateGroups and Elements, so a bound view can re-query
 * GetElementsForStateGroup. That method picks each column's cards by state name, can narrow them
 * by user or project-group association, and orders them by StateGroupElementsSortKind. The sort
 * kind and the associated-only filter are mirrored into ViewSettings, which is created for the
 * active user when the loaded data has none.
 */
using System;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaServiceInterface;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using System.Collections;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels
{
    /// <summary>
    /// Defines the business entity ElementKanbanBoardPaneModel. 
    /// </summary>
    [ViewModel(typeof(ElementKanbanBoardPaneData))]
    public class ElementKanbanBoardPaneModel : ValidatingViewModel
    {
        public ElementKanbanBoardPaneModel()
        {
            // The public read-only collections wrap the private ones, so items added through
            // CreateItemIn..., AddChild or CopyFromViewDataCollection show up here without
            // reassigning the properties.
            StateGroups = new ReadOnlyObservableCollection<ElementKanbanBoardPaneStateGroupViewModel>(_stateGroups);
            Elements = new ReadOnlyObservableCollection<ElementKanbanBoardPaneElementViewModel>(_elements);
            // Registers OnElementStateChanged against the CurrentStateId property of the items in
            // _elements, so moving a card to another state re-notifies both collection properties.
            _elements.Observe(this, OnElementStateChanged, nameof(ElementKanbanBoardPaneElementViewModel.CurrentStateId));

            InitSubElements();
            // The dictionary must exist before the first CopyFromViewData call, which enumerates
            // it while pruning stale keys.
            StateGroupScrollViewerVerticalOffset = new Dictionary<string, double>();
        }

        /// <summary>
        /// Keys are the strings produced by GetCommaSeperatedStateNames for each state group, and
        /// values are that column's vertical scroll offset. CopyToViewData never writes this
        /// dictionary, so it lives only in this instance across reloads.
        /// </summary>
        public Dictionary<string, double> StateGroupScrollViewerVerticalOffset { get; set; }

        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();

            // Children are returned in a fixed order: state groups first, then the settings view
            // model, then the elements.
            children.AddRange(from ElementKanbanBoardPaneStateGroupViewModel my in _stateGroups select my);
            children.Add(_viewSettings);
            children.AddRange(from ElementKanbanBoardPaneElementViewModel my in _elements select my);

            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Routes a child by the property name it arrived under; any unknown name falls through
            // to the base class. Whichever branch runs, the child is reparented to this pane
            // afterwards.
            if (propertyName == "StateGroups")
            {
                _stateGroups.Add((ElementKanbanBoardPaneStateGroupViewModel)childViewModel);
            }
            else if (propertyName == "ViewSettings")
            {
                _viewSettings = (ElementKanbanBoardInstanceSettingViewModel)childViewModel;
            }
            else if (propertyName == "Elements")
            {
                _elements.Add((ElementKanbanBoardPaneElementViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            ElementKanbanBoardPaneData my = (ElementKanbanBoardPaneData)viewData;

            Name = my.Name;
            HasUserPropertyInfoSet = my.HasUserPropertyInfoSet;
            ContextElementName = my.ContextElementName;
            ContextElementId = my.ContextElementId;
            _stateGroups.CopyFromViewDataCollection(this, my.StateGroups);
            // GetOrCreate is given this pane and the settings data, so a settings view model that
            // already matches the data is reused instead of a duplicate being built.
            ViewSettings = (my.ViewSettings != null) ? ViewModelFactory.GetOrCreate<ElementKanbanBoardInstanceSettingViewModel>(this, my.ViewSettings) : null;
            _elements.CopyFromViewDataCollection(this, my.Elements);
            // When no settings came with the data and a user is logged in, a settings record is
            // created for that user, tied to this board's id and inserted. In that branch the
            // pane's own filter and sort values are left as they were before the load.
            if (ViewSettings == null && ApplicationService.ActiveUser != null)
            {
                ViewSettings = new ElementKanbanBoardInstanceSettingViewModel();
                ViewSettings.InitNew(ApplicationService.ActiveUser.EntityId);
                ViewSettings.SortingKind = 1;
                ViewSettings.ElementKanbanBoardId = EntityId.Id;

                ViewModelService.InsertViewModel(ViewSettings, false);
            }
            else if (ViewSettings != null)
            {
                // Assigning through the properties sends the same values back into ViewSettings,
                // which leaves the settings unchanged.
                OnlyShowAssociatedElementsFilterActive = ViewSettings.OnlyShowAssociatedElements;
                StateGroupElementsSortKind = (ElementKanbanBoardElementsSortingKind)ViewSettings.SortingKind;
            }

            // delete Scroll Value if StateGroup does not exist anymore
            List<string> currentStateGroupNames = StateGroups.Select(sg => sg.GetCommaSeperatedStateNames()).ToList();
            // ToList takes a snapshot because removing keys from a Dictionary while enumerating it
            // throws InvalidOperationException. Example: stored keys "Open,Review" and "Done" with
            // current groups yielding only "Done" removes "Open,Review".
            foreach (KeyValuePair<string, double> keyValuePair in StateGroupScrollViewerVerticalOffset.ToList())
            {
                if (!currentStateGroupNames.Contains(keyValuePair.Key))
                {
                    StateGroupScrollViewerVerticalOffset.Remove(keyValuePair.Key);
                }
            }
        }

        public override bool GetRefreshQueryRequest(int depth, bool refreshLoadedCompleteSubTree, out QueryRequest queryRequest, out ViewModel viewModelToBeRefreshed)
        {
            // Ignores the caller's depth and subtree flag and always requests a refresh 32767
            // levels deep over the completely loaded subtree.
            return base.GetRefreshQueryRequest(Int16.MaxValue, true, out queryRequest, out viewModelToBeRefreshed);
        }

        private void SetDominantColorsOfElements()
        {
            // Caches the colour per state id, so icon analysis runs once per distinct state. With
            // 10 elements spread over 3 states, GetDominantColorBitwise is called 3 times.
            // Elements without a state id keep their current DominantColor.
            IDictionary<string, Color> cachedClosestColors = new Dictionary<string, Color>();

            foreach (ElementKanbanBoardPaneElementViewModel elementViewModel in _elements)
            {
                string stateIdAsString = elementViewModel.CurrentStateId?.Id;

                if (stateIdAsString != null)
                {
                    if (!cachedClosestColors.TryGetValue(stateIdAsString, out Color closestColor))
                    {
                        closestColor = ImageService.GetDominantColorBitwise(elementViewModel.CurrentStateIcon);
                        cachedClosestColors[stateIdAsString] = closestColor;
                    }

                    elementViewModel.DominantColor = closestColor;
                }
            }
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields the board's own id first, then the context element's id; either one is
            // skipped when it is null.
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (ContextElementId != null)
            {
                yield return ContextElementId;
            }
        }

        protected override IEnumerable<EntityId> GetAdditionalObservedEntityIds()
        {
            // Only the context element is reported as an additional observed entity.
            if (ContextElementId != null)
            {
                yield return ContextElementId;
            }
        }

        private readonly ViewModelCollection<ElementKanbanBoardPaneStateGroupViewModel> _stateGroups = new ViewModelCollection<ElementKanbanBoardPaneStateGroupViewModel>();

        private ElementKanbanBoardInstanceSettingViewModel _viewSettings;

        private bool _isReadOnly;

        /// <summary>
        /// Defaults that stay in effect until loaded settings override them: position order for
        /// sub-elements and sorting cards by name.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Position;
        private ObservableCompositeList _subElements;
        private ElementKanbanBoardElementsSortingKind _stateGroupElementsSortKind = ElementKanbanBoardElementsSortingKind.Name;
        private bool _onlyShowAssociatedElementssFilterActive;


        #region Collection of sub view models

        private readonly ViewModelCollection<ElementKanbanBoardPaneElementViewModel> _elements = new ViewModelCollection<ElementKanbanBoardPaneElementViewModel>();

        /// <summary>
        /// Gets a read only collection of view models of type <see cref="ElementKanbanBoardPaneElementViewModel"/>.
        /// </summary>
        public ReadOnlyObservableCollection<ElementKanbanBoardPaneElementViewModel> Elements { get; private set; }

        /// <summary>
        /// Creates a new instance of type <see cref="ElementKanbanBoardPaneElementViewModel"/> and adds it to the collection <see cref="Elements"/>.
        /// </summary>
        public ElementKanbanBoardPaneElementViewModel CreateItemInElements(bool localInitialization)
        {
            ElementKanbanBoardPaneElementViewModel viewModel;

            // A local initialization seeds the new element from this board's EntityId with this
            // pane as owner. Otherwise ViewModelService builds it. Either way it is added with
            // this pane as the owning parent.
            if (localInitialization)
            {
                viewModel = new ElementKanbanBoardPaneElementViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<ElementKanbanBoardPaneElementViewModel>(this);
            }

            _elements.Add(this, viewModel);
            return viewModel;
        }

        /// <summary>
        /// Removes the specified item from the collection <see cref="Elements"/>.
        /// </summary>
        public void RemoveItemFromElements(ElementKanbanBoardPaneElementViewModel item)
        {
            _elements.Remove(item);
        }

        #endregion

        /// <summary>
        /// Gets a read only collection of view models of type <see cref="ElementKanbanBoardPaneStateGroupViewModel"/>.
        /// </summary>
        public ReadOnlyObservableCollection<ElementKanbanBoardPaneStateGroupViewModel> StateGroups { get; private set; }


        #region Business properties

        private string _name;
        /// <summary>
        /// Gets the Name.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // The setter validates and notifies only when the value actually changes, so
                // assigning the same name twice raises nothing.
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged(nameof(Name));
                }
            }
        }

        private bool _hasUserPropertyInfoSet;
        /// <summary>
        /// Gets the HasUserPropertyInfoSet.
        /// </summary>
        public bool HasUserPropertyInfoSet
        {
            get
            {
                return _hasUserPropertyInfoSet;
            }
            set
            {
                if (_hasUserPropertyInfoSet != value)
                {
                    bool oldValue = _hasUserPropertyInfoSet;
                    _hasUserPropertyInfoSet = value;
                    Validate();
                    FirePropertyChanged(nameof(HasUserPropertyInfoSet));
                }
            }
        }


        /// <summary>
        /// Creates a new instance of type <see cref="ElementKanbanBoardPaneStateGroupViewModel"/> and adds it to the collection <see cref="StateGroups"/>.
        /// </summary>
        public ElementKanbanBoardPaneStateGroupViewModel CreateItemInStateGroups(bool localInitialization)
        {
            ElementKanbanBoardPaneStateGroupViewModel viewModel;

            if (localInitialization)
            {
                viewModel = new ElementKanbanBoardPaneStateGroupViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<ElementKanbanBoardPaneStateGroupViewModel>(this);
            }

            _stateGroups.Add(this, viewModel);
            return viewModel;
        }

        /// <summary>
        /// Removes the specified item from the collection <see cref="StateGroups"/>.
        /// </summary>
        public void RemoveItemFromStateGroups(ElementKanbanBoardPaneStateGroupViewModel item)
        {
            _stateGroups.Remove(item);
        }

        /// <summary>
        /// Gets the ViewSettings.
        /// </summary>
        public ElementKanbanBoardInstanceSettingViewModel ViewSettings
        {
            get
            {
                return _viewSettings;
            }
            set
            {
                // A new settings object is reparented to this pane. Setting null just clears the
                // reference and still validates and notifies.
                if (_viewSettings != value)
                {
                    _viewSettings = value;
                    if (_viewSettings != null)
                        _viewSettings.SetParentViewModel(this);
                    Validate();
                    FirePropertyChanged(nameof(ViewSettings));
                }
            }
        }


        #endregion

        /// <summary>
        /// Gets or sets a value indicating whether this view is read only.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly;
            }
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged(nameof(IsReadOnly));
                }
            }
        }

        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get
            {
                return _subElementsSortCriteria;
            }
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged(nameof(SubElementsSortCriteria));
                }
            }
        }

        public ObservableCompositeList SubElements
        {
            get
            {
                return _subElements;
            }
        }

        private void InitSubElements()
        {
            // The composite list wraps only _stateGroups, so SubElements follows that collection's
            // changes.
            _subElements = new ObservableCompositeList();
            _subElements.AddList(_stateGroups);

        }

        public ElementKanbanBoardElementsSortingKind StateGroupElementsSortKind
        {
            get
            {
                return _stateGroupElementsSortKind;
            }
            set
            {
                if (_stateGroupElementsSortKind != value)
                {
                    _stateGroupElementsSortKind = value;

                    // The chosen sort kind is stored as its integer value in the settings so it
                    // persists with them. Without settings, the choice lives only in this pane.
                    if(ViewSettings != null)
                    {
                        ViewSettings.SortingKind = (int)value;
                    }

                    FirePropertyChanged(nameof(StateGroupElementsSortKind));
                }
            }
        }

        public bool OnlyShowAssociatedElementsFilterActive
        {
            get
            {
                return _onlyShowAssociatedElementssFilterActive;
            }
            set
            {
                if (_onlyShowAssociatedElementssFilterActive != value)
                {
                    _onlyShowAssociatedElementssFilterActive = value;

                    // As with the sort kind, the filter choice is stored in the settings when they
                    // exist.
                    if (ViewSettings != null)
                    {
                        ViewSettings.OnlyShowAssociatedElements = value;
                    }

                    FirePropertyChanged(nameof(OnlyShowAssociatedElementsFilterActive));
                }
            }
        }

        public IEnumerable<ElementKanbanBoardPaneElementViewModel> GetElementsForStateGroup(ElementKanbanBoardPaneStateGroupViewModel stateGroup)
        {
            // The result is deferred LINQ over the live Elements collection, so each enumeration
            // reflects the current card states and group filters. An element belongs to the group
            // when its CurrentStateName is one of the group's StateNames.
            var elementViewModelsForStateGroup = Elements.Where(el => stateGroup.StateNames.Contains(el.CurrentStateName));
            IEnumerable<ElementKanbanBoardPaneElementViewModel> filteredElementViewModelsForStateGroup;

            if (!stateGroup.HasProjectUserOrGroupFilter)
            {
                filteredElementViewModelsForStateGroup = elementViewModelsForStateGroup;
            }
            else
            {
                // Logins and group uuids are materialised once, so the per-element predicate does
                // not re-project them for every card.
                List<string> stateGroupProjectUserLogIns = stateGroup.AssociatedProjectUsers.Select(apu => apu.UserLogIn).ToList();
                List<Guid> stateGroupProjectGroupUuids = stateGroup.AssociatedProjectGroups.Select(apg => apg.Uuid).ToList();
                // A card passes if any of its users has a login listed on the group, or is a
                // member of any listed project group. It also passes when the group has the
                // logged-in-user filter and the current user is associated with the card. Example:
                // a group listing user "u1" keeps a card whose users include "u1" and drops one
                // whose only user is "u2" and who shares no listed group. The logged-in-user
                // filter is only consulted when HasProjectUserOrGroupFilter is true.
                filteredElementViewModelsForStateGroup = elementViewModelsForStateGroup.Where(
                    el => el.ElementUsers.Any(apu => 
                        stateGroupProjectUserLogIns.Contains(apu.Login) || 
                        stateGroupProjectGroupUuids.Any(uuid => apu.MemberProjectGroupUuids.Contains(uuid)))
                    || (stateGroup.HasLoggedInUserFilter && el.IsCurrentUserAssociated));
            }

            switch (StateGroupElementsSortKind)
            {
                case ElementKanbanBoardElementsSortingKind.Stereotype:
                    // Stereotype and State sorts fall back to Name as a tie-breaker, so cards with
                    // equal keys keep a stable alphabetical order.
                    return filteredElementViewModelsForStateGroup.OrderBy(el => el.StereoTypeName).ThenBy(el => el.Name);
                case ElementKanbanBoardElementsSortingKind.Name:
                    return filteredElementViewModelsForStateGroup.OrderBy(el => el.Name);
                case ElementKanbanBoardElementsSortingKind.State:
                    return filteredElementViewModelsForStateGroup.OrderBy(el => el.CurrentStatePosition).ThenBy(el => el.Name);
                default:
                    return elementViewModelsForStateGroup;
            }
        }

        public override bool RefreshViewOnManualChildRefresh => true;

        private void OnElementStateChanged()
        {
            // Both notifications are raised because a state change can move a card from one column
            // to another.
            FirePropertyChanged(nameof(StateGroups));
            FirePropertyChanged(nameof(Elements));
        }

        protected override void Validate()
        {
            // Every validator called here passes a null error for its property, so Validate
            // records no error for any of these names.
            ValidateName();
            ValidateHasUserPropertyInfoSet();
            ValidateStateGroups();
            ValidateViewSettings();
            ValidateElements();
            ValidateIsReadOnly();
            ValidateSubElementsSortCriteria();
            ValidateStateGroupElementsSortKind();
            ValidateOnlyShowAssociatedElementsFilterActive();
            ValidateStateGroupScrollViewerVerticalOffset();
            ValidateContextElementName();
            ValidateContextElementId();
        }

        #region Validation methods

        private void ValidateName()
        {
            string validationError = null;
            SetValidationError(nameof(Name), validationError);
        }

        private void ValidateHasUserPropertyInfoSet()
        {
            string validationError = null;
            SetValidationError(nameof(HasUserPropertyInfoSet), validationError);
        }

        private void ValidateStateGroups()
        {
            string validationError = null;
            SetValidationError(nameof(StateGroups), validationError);
        }

        private void ValidateViewSettings()
        {
            string validationError = null;
            SetValidationError(nameof(ViewSettings), validationError);
        }

        private void ValidateElements()
        {
            string validationError = null;
            SetValidationError(nameof(Elements), validationError);
        }

        private void ValidateIsReadOnly()
        {
            string validationError = null;
            SetValidationError(nameof(IsReadOnly), validationError);
        }

        private void ValidateSubElementsSortCriteria()
        {
            string validationError = null;
            SetValidationError(nameof(SubElementsSortCriteria), validationError);
        }

        private void ValidateStateGroupElementsSortKind()
        {
            string validationError = null;
            SetValidationError(nameof(StateGroupElementsSortKind), validationError);
        }

        private void ValidateOnlyShowAssociatedElementsFilterActive()
        {
            string validationError = null;
            SetValidationError(nameof(OnlyShowAssociatedElementsFilterActive), validationError);
        }

        private void ValidateStateGroupScrollViewerVerticalOffset()
        {
            string validationError = null;
            SetValidationError(nameof(StateGroupScrollViewerVerticalOffset), validationError);
        }

        private string _contextElementName;
        public string ContextElementName
        {
            get => _contextElementName;
            // Only code in the same assembly can change the context element; CopyFromViewData sets
            // it during loading.
            internal set
            {
                if (_contextElementName != value)
                {
                    _contextElementName = value;
                    FirePropertyChanged(nameof(ContextElementName));
                }
            }
        }

        private EntityId _contextElementId;
        public EntityId ContextElementId
        {
            get => _contextElementId;
            internal set
            {
                // The new id is always stored, but a notification fires only when the identity
                // differs, ignoring version. A change of version alone, or null replaced by null,
                // updates the field silently.
                EntityId oldValue = _contextElementId;
                _contextElementId = value;
                if ((oldValue == null && _contextElementId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_contextElementId)))
                {
                    FirePropertyChanged(nameof(ContextElementId));
                }
            }
        }

        private void ValidateContextElementName()
        {
            string validationError = null;
            SetValidationError(nameof(ContextElementName), validationError);
        }

        private void ValidateContextElementId()
        {
            string validationError = null;
            SetValidationError(nameof(ContextElementId), validationError);
        }

        #endregion

        protected override void CopyToViewData(ViewData viewData)
        {
            // Only Name, the state groups, the settings and the elements are written back.
            // HasUserPropertyInfoSet, the context fields and the scroll offsets are not included.
            ElementKanbanBoardPaneData my = (ElementKanbanBoardPaneData)viewData;
            my.Name = Name;
            my.StateGroups = _stateGroups.GetViewDataCollection<ElementKanbanBoardPaneStateGroupViewData>();
            // Settings are serialised only when present, so a pane without settings produces view
            // data whose ViewSettings is null.
            my.ViewSettings = (ViewSettings != null) ? ViewSettings.GetViewData<ElementKanbanBoardInstanceSettingViewData>() : null;
            my.Elements = _elements.GetViewDataCollection<ElementKanbanBoardPaneElementViewData>();
        }
    }
}
