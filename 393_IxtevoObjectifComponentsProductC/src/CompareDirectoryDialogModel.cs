/*
 * Backs a dialog that compares a directory tree of products and picks which directories and files
 * to include, along with three lists of requirements. CopyFromViewData loads the root directory
 * and the three requirement collections from CompareDirectoryDialogData. It then preselects
 * directories and files from their change state, and CopyToViewData writes the same parts back.
 * SubElements and SuggestedRequirements are composite lists built on first read and cached.
 * GetChildren and AddChild keep the root directory and all requirement items registered as
 * children with this model as their parent. Every tracked property setter reruns Validate, which
 * calls one validator per property in a fixed order.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

#endregion

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    [ViewModel(typeof(CompareDirectoryDialogData))]
    public class CompareDirectoryDialogModel : ValidatingViewModel
    {
        /// <summary>
        /// Both automatic and manual refresh are switched off for this dialog. Child-triggered
        /// manual refreshes still refresh the view, as the next override shows.
        /// </summary>
        public override bool IsAutoRefreshDisabled
        {
            get { return true; }
        }

        public override bool IsManualRefreshDisabled
        {
            get { return true; }
        }

        public override bool RefreshViewOnManualChildRefresh
        {
            get { return true; }
        }

        public CompareDirectoryViewModel RootDirectory
        {
            get { return _rootDirectory; }
            // Compared by reference, so assigning the same instance again neither revalidates nor
            // notifies. A non-null directory is linked to this model as its parent before
            // validation and the change notification run.
            set
            {
                if (_rootDirectory != value)
                {
                    _rootDirectory = value;
                    if (_rootDirectory != null)
                    {
                        _rootDirectory.SetParentViewModel(this);
                    }
                    Validate();
                    FirePropertyChanged("RootDirectory");
                }
            }
        }

        public ObservableCompositeList SubElements
        {
            // Built on the first read and cached. It holds whichever RootDirectory was set at that
            // moment, and a later RootDirectory assignment does not rebuild it. If RootDirectory
            // is null at the first read, the list passed in holds a single null entry.
            get
            {
                if (_subElements != null)
                {
                    return _subElements;
                }

                _subElements = new ObservableCompositeList();
                _subElements.AddList(new List<CompareDirectoryViewModel> { RootDirectory });


                return _subElements;
            }
        }

        public TreeViewSortCriteria SubElementsSortCriteria
        {
            get { return _subElementsSortCriteria; }
            set
            {
                if (_subElementsSortCriteria != value)
                {
                    _subElementsSortCriteria = value;
                    FirePropertyChanged("SubElementsSortCriteria");
                }
            }
        }

        public ObservableCompositeList SuggestedRequirements
        {
            // Built once from the recommended list first, then the recently satisfied list. Both
            // are read-only wrappers, so later changes to the backing collections show through the
            // cached composite.
            get
            {
                if (_suggestedRequirements != null)
                {
                    return _suggestedRequirements;
                }

                _suggestedRequirements = new ObservableCompositeList();
                _suggestedRequirements.AddList(RecommendedRequirements);
                _suggestedRequirements.AddList(RecentlySatisfiedRequirements);

                return _suggestedRequirements;
            }
        }

        public TreeViewSortCriteria SuggestedRequirementsSortCriteria
        {
            get { return _suggestedRequirementsSortCriteria; }
            set
            {
                if (_suggestedRequirementsSortCriteria != value)
                {
                    _suggestedRequirementsSortCriteria = value;
                    FirePropertyChanged("SuggestedRequirementsSortCriteria");
                }
            }
        }

        private CompareDirectoryViewModel _rootDirectory;
        private ObservableCompositeList _subElements;
        /// <summary>
        /// Left at the enum's default value, unlike the suggested-requirements criteria, which
        /// start explicitly at Unknown.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria;
        private ObservableCompositeList _suggestedRequirements;
        private TreeViewSortCriteria _suggestedRequirementsSortCriteria = TreeViewSortCriteria.Unknown;

        /// <summary>
        /// The three backing collections are readonly and change only through this class. Outside
        /// code sees them through the ReadOnlyObservableCollection properties created in the
        /// constructor.
        /// </summary>
        private readonly ViewModelCollection<SatisfiedRequirementViewModel> _satisfiedRequirements =
            new ViewModelCollection<SatisfiedRequirementViewModel>();

        private readonly ViewModelCollection<SatisfiedRequirementViewModel> _recentlySatisfiedRequirements =
            new ViewModelCollection<SatisfiedRequirementViewModel>();

        private readonly ViewModelCollection<SatisfiedRequirementViewModel> _recommendedRequirements =
            new ViewModelCollection<SatisfiedRequirementViewModel>();

        public CompareDirectoryDialogModel()
        {
            // Each read-only wrapper reflects later adds and removes on its backing collection, so
            // the wrappers are created once here and never replaced.
            SatisfiedRequirements =
                new ReadOnlyObservableCollection<SatisfiedRequirementViewModel>(_satisfiedRequirements);

            RecentlySatisfiedRequirements =
                new ReadOnlyObservableCollection<SatisfiedRequirementViewModel>(_recentlySatisfiedRequirements);

            RecommendedRequirements =
                new ReadOnlyObservableCollection<SatisfiedRequirementViewModel>(_recommendedRequirements);

            // Only changes to the satisfied list raise a SuggestedRequirements notification.
            // Changes to the recommended or recently satisfied lists, which make up that
            // composite, do not raise it here.
            _satisfiedRequirements.CollectionChanged += delegate { FirePropertyChanged("SuggestedRequirements"); };
        }

        /// <summary>
        /// validates all properties of this model
        /// </summary>
        protected override void Validate()
        {
            ValidateRootDirectory();
            ValidateSubElementsSortCriteria();
            ValidateIsFilteringUnchangedProducts();
            ValidateAllColumnsVisible();
            ValidateUsedConversationData();
            ValidateIsRequirementsExpanded();
            ValidateSatisfiedRequirements();
            ValidateSelectedSatisfiedRequirement();
            ValidateRecentlySatisfiedRequirements();
            ValidateSelectedRecentlySatisfiedRequirement();
            ValidateRecommendedRequirements();
            ValidateSuggestedRequirementsSortCriteria();
            ValidateLastOpenedDiagram();
            ValidateIsContextOrganization();
        }

        /// <summary>
        /// The validators below all follow this shape: each reports one property name to
        /// SetValidationError with a null message.
        /// </summary>
        private void ValidateRootDirectory()
        {
            string message = null;

            SetValidationError("RootDirectory", message);
        }

        protected override List<ViewModel> GetChildren()
        {
            // The root directory is added even when it is null. The requirement items follow in
            // the order satisfied, recently satisfied, recommended.
            var children = base.GetChildren();
            children.Add(_rootDirectory);
            children.AddRange(_satisfiedRequirements.Cast<ViewModel>());
            children.AddRange(_recentlySatisfiedRequirements.Cast<ViewModel>());
            children.AddRange(_recommendedRequirements.Cast<ViewModel>());
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            // Children arriving from the framework are routed by the property name they belong to
            // and cast to the expected type. A child of the wrong type for its name throws
            // InvalidCastException. Unknown names go to the base class.
            if (propertyName == "RootDirectory")
            {
                _rootDirectory = (CompareDirectoryViewModel)childViewModel;
            }
            else if (propertyName == "SatisfiedRequirements")
            {
                _satisfiedRequirements.Add((SatisfiedRequirementViewModel)childViewModel);
            }
            else if (propertyName == "RecentlySatisfiedRequirements")
            {
                _recentlySatisfiedRequirements.Add((SatisfiedRequirementViewModel)childViewModel);
            }
            else if (propertyName == "RecommendedRequirements")
            {
                _recommendedRequirements.Add((SatisfiedRequirementViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            // Runs for every branch, including the base-class one, so each added child ends up
            // parented to this model.
            childViewModel.SetParentViewModel(this);
        }

        protected override void CopyFromViewData(ViewData viewData)
        {
            var data = (CompareDirectoryDialogData)viewData;

            // These three flags go through their setters, so each one that changes reruns Validate
            // and raises its notification.
            IsFilteringUnchangedProducts = data.IsFilteringUnchangedProducts;
            AllColumnsVisible = data.AllColumnsVisible;
            IsRequirementsExpanded = data.IsRequirementsExpanded;

            // Reuses or creates the directory view model for the data. Going through the
            // RootDirectory setter also sets its parent and raises the change notification.
            RootDirectory = data.RootDirectory != null
                                ? ViewModelFactory.GetOrCreate<CompareDirectoryViewModel>(this, data.RootDirectory)
                                : null;

            _satisfiedRequirements.CopyFromViewDataCollection<SatisfiedRequirementViewData>(this,
                                                                                            data.
                                                                                                SatisfiedRequirements);

            _recentlySatisfiedRequirements.CopyFromViewDataCollection<SatisfiedRequirementViewData>(
                this,
                data.
                    RecentlySatisfiedRequirements);

            _recommendedRequirements.CopyFromViewDataCollection<SatisfiedRequirementViewData>(this,
                                                                                              data.
                                                                                                  RecommendedRequirements);

            // Runs only after the root directory and the collections are loaded, because it walks
            // the whole child tree.
            PreselectProducts();
            // Comes after preselection because preselection sets IsExpanded to IsSelected. This
            // way the root is expanded even when it is not selected.
            if (RootDirectory != null)
            {
                RootDirectory.IsExpanded = true;
            }

            // Until this runs, AdditionalIgnoredPropertiesForSettingDirtyFlag returns null.
            _additionalIgnoredProperties = InitAdditionalIgnoredProperties();
            
            // Set after the ignored-property list is built. That list includes
            // IsContextOrganization, so changing this flag here is ignored for the dirty flag.
            IsContextOrganization = WorkspaceService.GetActiveOrganization() != null;
        }

        private void PreselectProducts()
        {
            // Materialized once so that both loops below walk the same snapshot of all
            // descendants.
            var children = GetAllChildren(true).ToArray();
            foreach (var directory in children.OfType<CompareDirectoryViewModel>())
            {
                // A removed directory is never selected. Otherwise it is selected if it was
                // created, has a changed child, or has unmodified files checked out by the current
                // user. For example, a directory that is not removed and not created but has
                // ChildChanged true is selected. Because of the next line, it is also expanded.
                directory.IsSelected = !directory.IsRemoved &&
                                       (directory.IsCreated ||
                                        directory.ChildChanged ||
                                        directory.HasNotModifiedFilesCheckedOutByCurrentUser);
                directory.IsExpanded = directory.IsSelected;
            }
            foreach (var file in children.OfType<CompareFileViewModel>())
            {
                // A removed file is never selected, and a file that exceeds the size limit is
                // never selected. Otherwise a created file is selected. A changed file is selected
                // only if it is not locked and its local change is not older. An unmodified file
                // checked out by the current user is also selected. For example, a changed file
                // that is locked and not created is left unselected unless the third clause
                // applies.
                file.IsSelected = !file.IsRemoved &&
                                  ((file.IsCreated && !file.ExceedsFileSizeLimit) ||
                                   (file.HasChanges && !file.IsLocked && !file.ExceedsFileSizeLimit &&
                                    !file.IsLocalChangeOlder) ||
                                   (file.NotModifiedCheckedOutByCurrentUser && !file.ExceedsFileSizeLimit));
            }
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var data = (CompareDirectoryDialogData)viewData;

            // A null root is written back as null rather than as an empty view data object.
            data.RootDirectory = RootDirectory != null
                                     ? RootDirectory.GetViewData<CompareDirectoryViewData>()
                                     : null;

            data.SatisfiedRequirements = _satisfiedRequirements.GetViewDataCollection<SatisfiedRequirementViewData>();
            data.RecentlySatisfiedRequirements =
                _recentlySatisfiedRequirements.GetViewDataCollection<SatisfiedRequirementViewData>();
            data.RecommendedRequirements = _recommendedRequirements.GetViewDataCollection<SatisfiedRequirementViewData>();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            // Yields at most one id, and yields nothing while EntityId is null.
            if (EntityId != null)
            {
                yield return EntityId;
            }
        }

        public bool IsFilteringUnchangedProducts
        {
            get { return _isFilteringUnchangedProducts; }
            set
            {
                if (_isFilteringUnchangedProducts != value)
                {
                    var oldValue = _isFilteringUnchangedProducts;
                    _isFilteringUnchangedProducts = value;
                    Validate();
                    FirePropertyChanged("IsFilteringUnchangedProducts");
                }
            }
        }

        private bool _isFilteringUnchangedProducts;

        private void ValidateSubElementsSortCriteria()
        {
            string message = null;

            SetValidationError("SubElementsSortCriteria", message);
        }

        private void ValidateIsFilteringUnchangedProducts()
        {
            string message = null;

            SetValidationError("IsFilteringUnchangedProducts", message);
        }

        /// <summary>
        /// Raises a SelectionIsValid notification on demand. SelectionIsValid is computed and has
        /// no setter, so child selection changes do not notify for it on their own.
        /// </summary>
        public void ForceValidityCheck()
        {
            FirePropertyChanged("SelectionIsValid");
        }

        public bool SelectionIsValid
        {
            get
            {
                // True as soon as any descendant at any depth is selected, and false when the tree
                // is empty.
                return GetAllChildren(true).Any(child => child.IsSelected);
            }
        }
        public bool AllColumnsVisible
        {
            get { return _allColumnsVisible; }
            set
            {
                if (_allColumnsVisible != value)
                {
                    var oldValue = _allColumnsVisible;
                    _allColumnsVisible = value;
                    Validate();
                    FirePropertyChanged("AllColumnsVisible");
                }
            }
        }

        /// <summary>
        /// Not copied to or from view data here. It has a validator slot in Validate but no setter
        /// logic of its own.
        /// </summary>
        internal ConversationData UsedConversationData { get; set; }

        private void ValidateAllColumnsVisible()
        {
            string message = null;

            SetValidationError("AllColumnsVisible", message);
        }

        private bool _allColumnsVisible;

        private void ValidateUsedConversationData()
        {
            string message = null;

            SetValidationError("UsedConversationData", message);
        }

        public bool IsRequirementsExpanded
        {
            get { return _isRequirementsExpanded; }
            set
            {
                if (_isRequirementsExpanded != value)
                {
                    var oldValue = _isRequirementsExpanded;
                    _isRequirementsExpanded = value;
                    Validate();
                    FirePropertyChanged("IsRequirementsExpanded");
                }
            }
        }

        public ReadOnlyObservableCollection<SatisfiedRequirementViewModel> SatisfiedRequirements { get; private set; }

        /// <summary>
        /// With localInitialization, the item is constructed here and initialized with this model's
        /// EntityId and this model as owner. Otherwise the view model service creates it with 0 and
        /// null. In both cases it is added with this model as owner and returned.
        /// </summary>
        public SatisfiedRequirementViewModel CreateItemInSatisfiedRequirements(bool localInitialization)
        {
            SatisfiedRequirementViewModel newItem = localInitialization ? new SatisfiedRequirementViewModel() : ViewModelService.InitViewModel<SatisfiedRequirementViewModel>(this, 0, null);

            if (localInitialization)
            {
                newItem.InitNew(EntityId, this);
            }


            _satisfiedRequirements.Add(this, newItem);
            return newItem;
        }

        /// <summary>
        /// Adds an existing requirement with this model as owner, the same way the Create method
        /// adds new items.
        /// </summary>
        internal void AddSatisfiedRequirement(SatisfiedRequirementViewModel requirement)
        {
            _satisfiedRequirements.Add(this, requirement);
        }

        public void RemoveItemFromSatisfiedRequirements(SatisfiedRequirementViewModel item)
        {
            // Removing from the satisfied list raises SuggestedRequirements through the handler
            // set up in the constructor.
            _satisfiedRequirements.Remove(item);
        }

        private bool _isRequirementsExpanded;

        private void ValidateIsRequirementsExpanded()
        {
            string message = null;

            SetValidationError("IsRequirementsExpanded", message);
        }

        private void ValidateSatisfiedRequirements()
        {
            string message = null;

            SetValidationError("SatisfiedRequirements", message);
        }

        public SatisfiedRequirementViewModel SelectedSatisfiedRequirement
        {
            get { return _selectedSatisfiedRequirement; }
            set
            {
                if (_selectedSatisfiedRequirement != value)
                {
                    _selectedSatisfiedRequirement = value;
                    Validate();
                    FirePropertyChanged("SelectedSatisfiedRequirement");
                }
            }
        }

        public SatisfiedRequirementViewModel SelectedRecentlySatisfiedRequirement
        {
            get { return _selectedRecentlySatisfiedRequirement; }
            set
            {
                if (_selectedRecentlySatisfiedRequirement != value)
                {
                    _selectedRecentlySatisfiedRequirement = value;
                    Validate();
                    FirePropertyChanged("SelectedRecentlySatisfiedRequirement");
                }
            }
        }

        private void ValidateSelectedSatisfiedRequirement()
        {
            string message = null;

            SetValidationError("SelectedSatisfiedRequirement", message);
        }

        public bool ShowSatisfiedRequirements
        {
            get
            {
                // The resolved type is discarded. Only whether the factory knows the requirement
                // view model type by its full name matters, so the satisfied-requirements section
                // is shown only when that type is registered.
                Type dummy;
                return ViewModelFactory.TryGetViewModelTypeByFullName(
                    "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.SystemRequirementViewModel",
                    out dummy);
            }
        }

        public ReadOnlyObservableCollection<SatisfiedRequirementViewModel> RecentlySatisfiedRequirements { get; private set; }

        private void ValidateRecentlySatisfiedRequirements()
        {
            string message = null;

            SetValidationError("RecentlySatisfiedRequirements", message);
        }

        public SatisfiedRequirementViewModel CreateItemInRecentlySatisfiedRequirements(bool localInitialization)
        {
            // Same creation path as CreateItemInSatisfiedRequirements. Adding here does not raise
            // a SuggestedRequirements notification, even though this list is part of that
            // composite.
            SatisfiedRequirementViewModel newItem = localInitialization ? new SatisfiedRequirementViewModel() : ViewModelService.InitViewModel<SatisfiedRequirementViewModel>(this, 0, null);
            
            if (localInitialization)
            {
                newItem.InitNew(EntityId, this);
            }

            _recentlySatisfiedRequirements.Add(this, newItem);
            return newItem;
        }

        public void RemoveItemFromRecentlySatisfiedRequirements(SatisfiedRequirementViewModel item)
        {
            _recentlySatisfiedRequirements.Remove(item);
        }

        private void ValidateSelectedRecentlySatisfiedRequirement()
        {
            string message = null;

            SetValidationError("SelectedRecentlySatisfiedRequirement", message);
        }

        public ReadOnlyObservableCollection<SatisfiedRequirementViewModel> RecommendedRequirements { get; private set; }

        /// <summary>
        /// Plain auto-property with no notification, and it is not part of view data copying.
        /// </summary>
        public ViewModel LastOpenedDiagram { get; set; }

        public SatisfiedRequirementViewModel CreateItemInRecommendedRequirements(bool localInitialization)
        {
            // Same creation path as the other two Create methods. The item lands in the list that
            // SuggestedRequirements shows first.
            SatisfiedRequirementViewModel newItem = localInitialization ? new SatisfiedRequirementViewModel() : ViewModelService.InitViewModel<SatisfiedRequirementViewModel>(this, 0, null);
            
            if (localInitialization)
            {
                newItem.InitNew(EntityId, this);
            }

            _recommendedRequirements.Add(this, newItem);
            return newItem;
        }

        public void RemoveItemFromRecommendedRequirements(SatisfiedRequirementViewModel item)
        {
            _recommendedRequirements.Remove(item);
        }

        private void ValidateRecommendedRequirements()
        {
            string message = null;

            SetValidationError("RecommendedRequirements", message);
        }

        private void ValidateSuggestedRequirementsSortCriteria()
        {
            string message = null;

            SetValidationError("SuggestedRequirementsSortCriteria", message);
        }

        private void ValidateLastOpenedDiagram()
        {
            string message = null;

            SetValidationError("LastOpenedDiagram", message);
        }

        private SatisfiedRequirementViewModel _selectedSatisfiedRequirement;

        private SatisfiedRequirementViewModel _selectedRecentlySatisfiedRequirement;

        protected override string[] AdditionalIgnoredPropertiesForSettingDirtyFlag
        {
            // Reads the array built in CopyFromViewData, so it is null before the first load.
            get { return _additionalIgnoredProperties; }
        }

        private string[] InitAdditionalIgnoredProperties()
        {
            // Puts IsContextOrganization first and then appends the base class's ignored names, so
            // the base list is kept rather than replaced.
            return new[]
                       {
                           "IsContextOrganization"
                       }.Concat(base.AdditionalIgnoredPropertiesForSettingDirtyFlag).ToArray();
        }

        private string[] _additionalIgnoredProperties;

        public bool IsContextOrganization
        {
            get { return _isContextOrganization; }
            // Unlike the other setters, this one does not call Validate. An unchanged value
            // returns early with no notification.
            set
            {
                if (_isContextOrganization == value)
                {
                    return;
                }

                _isContextOrganization = value;
                FirePropertyChanged("IsContextOrganization");
            }
        }

        private bool _isContextOrganization;

        private void ValidateIsContextOrganization()
        {
            string message = null;

            SetValidationError("IsContextOrganization", message);
        }
    }
}
