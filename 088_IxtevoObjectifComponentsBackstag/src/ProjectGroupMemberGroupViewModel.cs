/*
 * Presents a group that is a member of a project group: a name, a relative availability value and
 * two functional-scope assignment collections. The collections are exposed through read-only
 * wrappers and change through the Create/Remove methods or AddChild. CopyFromViewData sets name
 * and availability through their setters, which validate and notify, and then refills both
 * collections. CopyToViewData writes the name and both collections back to the view data. Only the
 * group's own EntityId is observed, and only the direct scope assignments are registered with
 * ObserveChildren.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    /// <summary>
    /// Ties this class to ProjectGroupMemberGroupViewData; both copy methods cast to that type and
    /// throw InvalidCastException on any other.
    /// </summary>
    [ViewModel(typeof(ProjectGroupMemberGroupViewData))]
    public class ProjectGroupMemberGroupViewModel : ValidatingViewModel
    {
        #region Member Fields

        private string _name;
        private double _relativeAvailability;
        private readonly ViewModelCollection<ProjectGroupFunctionalScopeAssignmentViewModel> _functionalScopeAssignments = new ViewModelCollection<ProjectGroupFunctionalScopeAssignmentViewModel>();
        private readonly ViewModelCollection<ProjectUsersViewIncludedFunctionalScopeViewModel> _includedFunctionalScopeAssignments = new ViewModelCollection<ProjectUsersViewIncludedFunctionalScopeViewModel>();

        #endregion
        #region Constructor

        public ProjectGroupMemberGroupViewModel()
        {
            FunctionalScopeAssignments = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ProjectGroupFunctionalScopeAssignmentViewModel>(_functionalScopeAssignments);
            IncludedFunctionalScopeAssignments = new System.Collections.ObjectModel.ReadOnlyObservableCollection<ProjectUsersViewIncludedFunctionalScopeViewModel>(_includedFunctionalScopeAssignments);
            // The included assignments are not registered here, only the direct ones.
            ObserveChildren<ProjectGroupFunctionalScopeAssignmentViewModel>(_functionalScopeAssignments);
        }
        #endregion
        #region Validation

        /// <summary>
        /// Runs on each change of Name or RelativeAvailability and re-checks all four properties;
        /// each check passes a null error.
        /// </summary>
        protected override void Validate()
        {
            ValidateName();
            ValidateRelativeAvailability();
            ValidateFunctionalScopeAssignments();
            ValidateIncludedFunctionalScopeAssignments();
        }
        #endregion
        #region Children, AddChild and CopyFromViewData/CopyToViewData Overrides

        /// <summary>
        /// Appends direct assignments, then included ones, after the base class's children.
        /// </summary>
        protected override List<ViewModel> GetChildren()
        {
            List<ViewModel> children = base.GetChildren();
            children.AddRange(_functionalScopeAssignments.Cast<ViewModel>());
            children.AddRange(_includedFunctionalScopeAssignments.Cast<ViewModel>());
            return children;
        }

        /// <summary>
        /// Dispatches by collection property name and hands unknown names to the base class;
        /// SetParentViewModel runs after every branch.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == nameof(FunctionalScopeAssignments))
                _functionalScopeAssignments.Add((ProjectGroupFunctionalScopeAssignmentViewModel)childViewModel);
            else if (propertyName == nameof(IncludedFunctionalScopeAssignments))
                _includedFunctionalScopeAssignments.Add((ProjectUsersViewIncludedFunctionalScopeViewModel)childViewModel);
            else
                base.AddChild(childViewModel, propertyName);
            childViewModel.SetParentViewModel(this);
        }
        
        /// <summary>
        /// Name and RelativeAvailability go through their setters, so only values that differ
        /// trigger Validate and PropertyChanged; the two collections are refilled afterwards with
        /// this as owner.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            ProjectGroupMemberGroupViewData entryViewData = (ProjectGroupMemberGroupViewData)viewData;
            Name = entryViewData.Name;
            RelativeAvailability = entryViewData.RelativeAvailability;
            _functionalScopeAssignments.CopyFromViewDataCollection(this, entryViewData.FunctionalScopeAssignments);
            _includedFunctionalScopeAssignments.CopyFromViewDataCollection(this, entryViewData.IncludedFunctionalScopeAssignments);
        }
        
        /// <summary>
        /// Assigns Name and the two collections, each replaced by the result of
        /// GetViewDataCollection; RelativeAvailability is not assigned in this method.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            ProjectGroupMemberGroupViewData entryViewData = (ProjectGroupMemberGroupViewData)viewData;
            entryViewData.Name = Name;
            entryViewData.FunctionalScopeAssignments = _functionalScopeAssignments.GetViewDataCollection<ProjectGroupFunctionalScopeAssignmentViewData>();
            entryViewData.IncludedFunctionalScopeAssignments = _includedFunctionalScopeAssignments.GetViewDataCollection<ProjectUsersViewIncludedFunctionalScopeViewData>();
        }
        
        /// <summary>
        /// Yields the group's EntityId alone, or nothing while it is null; no scope ids are added
        /// here.
        /// </summary>
        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
        }
        #endregion
        #region Presentation Model Properties

        public string Name
        {
            get { return _name; }
            set
            {
                // Equal strings return early, and on a change Validate runs before
                // PropertyChanged.
                if (_name != value)
                {
                    string oldValue = _name;
                    _name = value;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }
        
        #region Validation
        private void ValidateName()
        {
            string error = null;
            SetValidationError(nameof(Name), error);
        }
        #endregion
        #endregion
        #region Presentation Model Properties

        public double RelativeAvailability
        {
            get { return _relativeAvailability; }
            set
            {
                // Double != compares exactly: replacing 0.5 with 0.5 does nothing, but 0.5 against
                // 0.50000001 revalidates and notifies, and because NaN never equals itself,
                // assigning NaN over NaN runs the body again.
                if (_relativeAvailability != value)
                {
                    double oldValue = _relativeAvailability;
                    _relativeAvailability = value;
                    Validate();
                    FirePropertyChanged("RelativeAvailability");
                }
            }
        }

        public System.Collections.ObjectModel.ReadOnlyObservableCollection<ProjectGroupFunctionalScopeAssignmentViewModel> FunctionalScopeAssignments { get; private set; }

        #region Validation
        private void ValidateFunctionalScopeAssignments()
        {
            string error = null;
            SetValidationError(nameof(FunctionalScopeAssignments), error);
        }
        
        private void ValidateRelativeAvailability()
        {
            string error = null;
            SetValidationError(nameof(RelativeAvailability), error);
        }
        #endregion
        #endregion
        #region Presentation Model Properties

        /// <summary>
        /// With localInitialization true, the item is built here and seeded through InitNew with
        /// this group's EntityId and this as parent; otherwise ViewModelService creates it. Either
        /// way it is appended to the observed backing list.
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
        /// Removes from the backing list; the read-only wrapper reflects the removal.
        /// </summary>
        public void RemoveItemFromFunctionalScopeAssignments(ProjectGroupFunctionalScopeAssignmentViewModel item)
        {
            _functionalScopeAssignments.Remove(item);
        }

        /// <summary>
        /// Uses the same two creation paths, but appends to the included list, which
        /// ObserveChildren does not watch.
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

        public void RemoveItemFromIncludedFunctionalScopeAssignments(ProjectUsersViewIncludedFunctionalScopeViewModel item)
        {
            _includedFunctionalScopeAssignments.Remove(item);
        }

        #region Validation
        /// <summary>
        /// Passes a null error for the collection as a whole, without looking at its items.
        /// </summary>
        private void ValidateIncludedFunctionalScopeAssignments()
        {
            string error = null;
            SetValidationError(nameof(IncludedFunctionalScopeAssignments), error);
        }
        #endregion
        #endregion
    }
}
