/*
 * Presents one project group as an editable, validating view model: three flags, a name, two
 * member collections (users and nested groups) and two functional-scope assignment collections.
 * Data comes in through CopyFromViewData, which runs the property setters and refills each
 * collection, and goes out through CopyToViewData. Outside callers see only read-only wrappers, so
 * they change the collections through the Create/Remove methods, while the framework adds children
 * through AddChild. SubElements joins member users and member groups into one list, with its own
 * sort criteria and expansion flag that never go to or from view data. Observation covers the
 * group's own id plus every scope id in the two assignment collections.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Enumerations;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    /// <summary>
    /// The attribute ties this class to ProjectGroupEntryViewData, the type that CopyFromViewData
    /// and CopyToViewData cast to, so passing any other view data type throws InvalidCastException
    /// there.
    /// </summary>
    [ViewModel(typeof(ProjectGroupEntryViewData))]
    public class ProjectGroupEntryViewModel : ValidatingViewModel
    {
        #region Member Fields

        private bool _isDisabled;
        private bool _isProjectAdministrator;
        private bool _isRoleGroup;
        /// <summary>
        /// The field is readonly, so the wrapper and SubElements built in the constructor keep
        /// referring to the same list that Create, Remove and AddChild change.
        /// </summary>
        private readonly ViewModelCollection<ProjectGroupMemberUserViewModel> _projectGroupMemberUsers = new ViewModelCollection<ProjectGroupMemberUserViewModel>();
        private readonly ViewModelCollection<ProjectGroupMemberGroupViewModel> _projectGroupMemberGroups = new ViewModelCollection<ProjectGroupMemberGroupViewModel>();
        /// <summary>
        /// Set once by InitSubElements in the constructor and never replaced afterwards.
        /// </summary>
        private ObservableCompositeList _subElements;
        private string _name;
        /// <summary>
        /// Starts at Name; only its setter changes it, and it is not part of the view data.
        /// </summary>
        private TreeViewSortCriteria _subElementsSortCriteria = TreeViewSortCriteria.Name;
        private bool _isExpanded;
        private readonly ViewModelCollection<ProjectGroupFunctionalScopeAssignmentViewModel> _functionalScopeAssignments = new ViewModelCollection<ProjectGroupFunctionalScopeAssignmentViewModel>();
        /// <summary>
        /// Unlike _functionalScopeAssignments, this list is not passed to ObserveChildren, though
        /// its scope ids still feed GetAdditionalObservedEntityIds.
        /// </summary>
        private readonly ViewModelCollection<ProjectUsersViewIncludedFunctionalScopeViewModel> _includedFunctionalScopeAssignments = new ViewModelCollection<ProjectUsersViewIncludedFunctionalScopeViewModel>();

        #endregion
        #region Constructor

        public ProjectGroupEntryViewModel()
        {
            // ReadOnlyObservableCollection is a live view over the backing list, so items added
            // through the field appear here and raise collection-change events, while callers
            // cannot add or remove through it.
            ProjectGroupMemberUsers = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ProjectGroupMemberUserViewModel>(_projectGroupMemberUsers);
            ProjectGroupMemberGroups = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ProjectGroupMemberGroupViewModel>(_projectGroupMemberGroups);
            FunctionalScopeAssignments = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ProjectGroupFunctionalScopeAssignmentViewModel>(_functionalScopeAssignments);
            IncludedFunctionalScopeAssignments = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ProjectUsersViewIncludedFunctionalScopeViewModel>(_includedFunctionalScopeAssignments);
            // Runs after the wrappers are set; the backing lists it takes already exist through
            // their field initializers.
            InitSubElements();
            // Only the direct scope assignments go to the base class's child observation; the
            // included assignments do not.
            ObserveChildren<ProjectGroupFunctionalScopeAssignmentViewModel>(_functionalScopeAssignments);
        }
        #endregion

        public override bool RefreshViewOnManualChildRefresh
        {
            get { return true; }
        }

        #region Presentation Model Properties

        public bool IsDisabled
        {
            get { return _isDisabled; }
            set
            {
                // Equal values return early, so reassigning the same flag neither revalidates nor
                // notifies; on a change, Validate runs before PropertyChanged, so listeners read
                // errors that are already updated.
                if (_isDisabled != value)
                {
                    bool oldValue = _isDisabled;
                    _isDisabled = value;
                    Validate();
                    FirePropertyChanged("IsDisabled");
                }
            }
        }

        public bool IsProjectAdministrator
        {
            get { return _isProjectAdministrator; }
            set
            {
                if (_isProjectAdministrator != value)
                {
                    bool oldValue = _isProjectAdministrator;
                    _isProjectAdministrator = value;
                    Validate();
                    FirePropertyChanged("IsProjectAdministrator");
                }
            }
        }

        public bool IsRoleGroup
        {
            get { return _isRoleGroup; }
            set
            {
                if (_isRoleGroup != value)
                {
                    bool oldValue = _isRoleGroup;
                    _isRoleGroup = value;
                    Validate();
                    FirePropertyChanged("IsRoleGroup");
                }
            }
        }
        
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<ProjectGroupMemberUserViewModel> ProjectGroupMemberUsers { get; private set; }

        /// <summary>
        /// With localInitialization true, the child is built here and seeded through InitNew with
        /// this group's EntityId and this as parent; with false, ViewModelService creates it with
        /// this as parent. Either way it is appended to the backing list, so it shows up in
        /// ProjectGroupMemberUsers and in the list that SubElements was built from.
        /// </summary>
        public ProjectGroupMemberUserViewModel CreateItemInProjectGroupMemberUsers(bool localInitialization)
        {
            ProjectGroupMemberUserViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new ProjectGroupMemberUserViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<ProjectGroupMemberUserViewModel>(this, 0);
            }
            _projectGroupMemberUsers.Add(this, viewModel);
            return viewModel;
        }

        /// <summary>
        /// Removes from the backing list; the read-only wrapper reflects the removal.
        /// </summary>
        public void RemoveItemFromProjectGroupMemberUsers(ProjectGroupMemberUserViewModel item)
        {
            _projectGroupMemberUsers.Remove(item);
        }

        public System.Collections.ObjectModel.ReadOnlyObservableCollection<ProjectGroupMemberGroupViewModel> ProjectGroupMemberGroups { get; private set; }

        /// <summary>
        /// Uses the same two creation paths as CreateItemInProjectGroupMemberUsers, but appends to
        /// the member groups list.
        /// </summary>
        public ProjectGroupMemberGroupViewModel CreateItemInProjectGroupMemberGroups(bool localInitialization)
        {
            ProjectGroupMemberGroupViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new ProjectGroupMemberGroupViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<ProjectGroupMemberGroupViewModel>(this, 0);
            }
            _projectGroupMemberGroups.Add(this, viewModel);
            return viewModel;
        }

        public void RemoveItemFromProjectGroupMemberGroups(ProjectGroupMemberGroupViewModel item)
        {
            _projectGroupMemberGroups.Remove(item);
        }

        #region Validation

        /// <summary>
        /// Runs after every change of IsDisabled, IsProjectAdministrator, IsRoleGroup or Name, and
        /// re-checks all ten properties each time; every check hands SetValidationError a null
        /// error for its property.
        /// </summary>
        protected override void Validate()
        {
            ValidateIsDisabled();
            ValidateIsProjectAdministrator();
            ValidateIsRoleGroup();
            ValidateProjectGroupMemberUsers();
            ValidateProjectGroupMemberGroups();
            ValidateName();
            ValidateSubElementsSortCriteria();
            ValidateIsExpanded();
            ValidateFunctionalScopeAssignments();
            ValidateIncludedFunctionalScopeAssignments();
        }
        
        private void ValidateIsDisabled()
        {
            string error = null;
            SetValidationError(nameof(IsDisabled), error);
        }
        
        private void ValidateIsProjectAdministrator()
        {
            string error = null;
            SetValidationError(nameof(IsProjectAdministrator), error);
        }
        
        private void ValidateIsRoleGroup()
        {
            string error = null;
            SetValidationError(nameof(IsRoleGroup), error);
        }
        #endregion
        #region Children, AddChild and CopyFromViewData/CopyToViewData Overrides

        /// <summary>
        /// Starts from the base class's children and appends the four collections in fixed order:
        /// member users, member groups, scope assignments, then included scope assignments.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_projectGroupMemberUsers.Cast<ViewModel>());
            children.AddRange(_projectGroupMemberGroups.Cast<ViewModel>());
            children.AddRange(_functionalScopeAssignments.Cast<ViewModel>());
            children.AddRange(_includedFunctionalScopeAssignments.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Routes the child by the name of the collection property it belongs to, and a child whose
        /// type does not match that collection fails the cast. Names not matched here go to the
        /// base class. SetParentViewModel runs after every branch, the base one included, so each
        /// child added this way points back at this group.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(ProjectGroupMemberUsers))
                _projectGroupMemberUsers.Add((ProjectGroupMemberUserViewModel)childViewModel);
            else if (propertyName == nameof(ProjectGroupMemberGroups))
                _projectGroupMemberGroups.Add((ProjectGroupMemberGroupViewModel)childViewModel);
            else if (propertyName == nameof(FunctionalScopeAssignments))
                _functionalScopeAssignments.Add((ProjectGroupFunctionalScopeAssignmentViewModel)childViewModel);
            else if (propertyName == nameof(IncludedFunctionalScopeAssignments))
                _includedFunctionalScopeAssignments.Add((ProjectUsersViewIncludedFunctionalScopeViewModel)childViewModel);
            else
                base.AddChild(childViewModel, propertyName);
            childViewModel.SetParentViewModel(this);
        }
        
        protected override void CopyFromViewData(ViewData viewData)
        {
            ProjectGroupEntryViewData entryViewData = (ProjectGroupEntryViewData)viewData;
            // The scalar values go through the public setters, so each one that differs from the
            // current value triggers Validate and its own PropertyChanged, while unchanged ones
            // stay silent.
            IsDisabled = entryViewData.IsDisabled;
            IsProjectAdministrator = entryViewData.IsProjectAdministrator;
            IsRoleGroup = entryViewData.IsRoleGroup;
            Name = entryViewData.Name;
            // Each collection is refilled from the matching view data list, with this as the
            // owner.
            _projectGroupMemberUsers.CopyFromViewDataCollection(this, entryViewData.ProjectGroupMemberUsers);
            _projectGroupMemberGroups.CopyFromViewDataCollection(this, entryViewData.ProjectGroupMemberGroups);
            _functionalScopeAssignments.CopyFromViewDataCollection(this, entryViewData.FunctionalScopeAssignments);
            _includedFunctionalScopeAssignments.CopyFromViewDataCollection(this, entryViewData.IncludedFunctionalScopeAssignments);
            // Of the four refilled collections, only ProjectGroupMemberUsers gets an explicit
            // change notification here.
            FirePropertyChanged(nameof(ProjectGroupMemberUsers));
        }
        
        /// <summary>
        /// Writes the flags, including IsRoleGroup, the name and all four collections back to the
        /// view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ProjectGroupEntryViewData entryViewData = (ProjectGroupEntryViewData)viewData;
            entryViewData.IsDisabled = IsDisabled;
            entryViewData.IsProjectAdministrator = IsProjectAdministrator;
            entryViewData.IsRoleGroup = IsRoleGroup;
            entryViewData.Name = Name;
            // Each collection property on the view data is replaced by what GetViewDataCollection
            // returns for the matching backing list.
            entryViewData.ProjectGroupMemberUsers = _projectGroupMemberUsers.GetViewDataCollection<ProjectGroupMemberUserViewData>();
            entryViewData.ProjectGroupMemberGroups = _projectGroupMemberGroups.GetViewDataCollection<ProjectGroupMemberGroupViewData>();
            entryViewData.FunctionalScopeAssignments = _functionalScopeAssignments.GetViewDataCollection<ProjectGroupFunctionalScopeAssignmentViewData>();
            entryViewData.IncludedFunctionalScopeAssignments = _includedFunctionalScopeAssignments.GetViewDataCollection<ProjectUsersViewIncludedFunctionalScopeViewData>();
        }
        
        /// <summary>
        /// Yields this group's EntityId alone, or nothing while it is null.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }

        /// <summary>
        /// Yields one id per item, direct assignments first and then included ones; with two direct
        /// items and one included item it yields three ids in that order, and repeated ids are
        /// passed on as they are.
        /// </summary>
        protected override IEnumerable<EntityId> GetAdditionalObservedEntityIds()
        {
            foreach (var item in _functionalScopeAssignments)
                yield return item.FunctionalScopeId;
            foreach (var item in _includedFunctionalScopeAssignments)
                yield return item.IncludedFunctionalScopeId;
        }
        #endregion
        #endregion
        #region Presenter Properties

        public ObservableCompositeList SubElements
        {
            get { return _subElements; }
        }

        /// <summary>
        /// Member users are added before member groups, so the composite list holds users first.
        /// </summary>
        private void InitSubElements()
        {
            _subElements = new ObservableCompositeList();
            _subElements.AddList(_projectGroupMemberUsers);
            _subElements.AddList(_projectGroupMemberGroups);
        }

        /// <summary>
        /// No Validate call here, unlike the data setters, and the value is never copied to or from
        /// view data.
        /// </summary>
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

        public string Name
        {
            get { return _name; }
            set
            {
                // String != compares contents, so assigning an equal string does nothing, while
                // null and an empty string count as different.
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Like SubElementsSortCriteria, this skips Validate and is not carried in view data.
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    FirePropertyChanged("IsExpanded");
                }
            }
        }
        
        #region Validation
        private void ValidateName()
        {
            string error = null;
            SetValidationError(nameof(Name), error);
        }
        
        private void ValidateProjectGroupMemberUsers()
        {
            string error = null;
            SetValidationError(nameof(ProjectGroupMemberUsers), error);
        }
        
        private void ValidateProjectGroupMemberGroups()
        {
            string error = null;
            SetValidationError(nameof(ProjectGroupMemberGroups), error);
        }
        
        private void ValidateSubElementsSortCriteria()
        {
            string error = null;
            SetValidationError(nameof(SubElementsSortCriteria), error);
        }
        
        private void ValidateIsExpanded()
        {
            string error = null;
            SetValidationError(nameof(IsExpanded), error);
        }
        #endregion
        #endregion
        #region Presentation Model Properties

        public System.Collections.ObjectModel.ReadOnlyObservableCollection<ProjectGroupFunctionalScopeAssignmentViewModel> FunctionalScopeAssignments { get; private set; }

        /// <summary>
        /// Uses the same creation paths as the member collections; the new item lands in a list
        /// that ObserveChildren was given, so it is observed as a child.
        /// </summary>
        public ProjectGroupFunctionalScopeAssignmentViewModel CreateItemInFunctionalScopeAssignments(bool localInitialization)
        {
            ProjectGroupFunctionalScopeAssignmentViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new ProjectGroupFunctionalScopeAssignmentViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<ProjectGroupFunctionalScopeAssignmentViewModel>(this, 0);
            }
            _functionalScopeAssignments.Add(this, viewModel);
            return viewModel;
        }

        public System.Collections.ObjectModel.ReadOnlyObservableCollection<ProjectUsersViewIncludedFunctionalScopeViewModel> IncludedFunctionalScopeAssignments { get; private set; }

        /// <summary>
        /// The same creation pattern, for the included assignments, which are not registered with
        /// ObserveChildren.
        /// </summary>
        public ProjectUsersViewIncludedFunctionalScopeViewModel CreateItemInIncludedFunctionalScopeAssignments(bool localInitialization)
        {
            ProjectUsersViewIncludedFunctionalScopeViewModel viewModel;
            if (localInitialization)
            {
                viewModel = new ProjectUsersViewIncludedFunctionalScopeViewModel();
                viewModel.InitNew(EntityId, this);
            }
            else
            {
                viewModel = ViewModelService.InitViewModel<ProjectUsersViewIncludedFunctionalScopeViewModel>(this, 0);
            }
            _includedFunctionalScopeAssignments.Add(this, viewModel);
            return viewModel;
        }

        /// <summary>
        /// After removal, the item's FunctionalScopeId is no longer yielded by
        /// GetAdditionalObservedEntityIds.
        /// </summary>
        public void RemoveItemFromFunctionalScopeAssignments(ProjectGroupFunctionalScopeAssignmentViewModel item)
        {
            _functionalScopeAssignments.Remove(item);
        }

        public void RemoveItemFromIncludedFunctionalScopeAssignments(ProjectUsersViewIncludedFunctionalScopeViewModel item)
        {
            _includedFunctionalScopeAssignments.Remove(item);
        }

        #region Validation
        /// <summary>
        /// Hands a null error for the collection as a whole; the items themselves are not
        /// inspected.
        /// </summary>
        private void ValidateFunctionalScopeAssignments()
        {
            string error = null;
            SetValidationError(nameof(FunctionalScopeAssignments), error);
        }

        private void ValidateIncludedFunctionalScopeAssignments()
        {
            string error = null;
            SetValidationError(nameof(IncludedFunctionalScopeAssignments), error);
        }
        #endregion
        #endregion
    }
}
