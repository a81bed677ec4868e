/*
 * Backs a dialog that configures a dashboard view item: its type name, position, group, name and
 * context element, plus pattern, organization and portfolio flags. Its main behaviour is name
 * suggestion. While the user has not typed a name of their own, Name follows the context element's
 * name. This is tracked through WasNameSuggested, which the Name setter clears and
 * UpdateSuggestedName sets again. SetContextElement and CopyFromViewData both end by calling
 * UpdateSuggestedName. Validate runs after each setter; only the name and the context element have
 * real rules.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels
{
    [ViewModel(typeof (DashBoardItemViewDialogData))]
    public class DashBoardItemViewDialogModel : ValidatingViewModel
    {
        public string DashBoardItemTypeName
        {
            get { return _dashBoardItemTypeName; }

            set
            {
                if (_dashBoardItemTypeName != value)
                {
                    _dashBoardItemTypeName = value;
                    Validate();
                    FirePropertyChanged (nameof(DashBoardItemTypeName));
                }
            }
        }
        private string _dashBoardItemTypeName;

        public long Position
        {
            get { return _position; }

            set
            {
                if (_position != value)
                {
                    _position = value;
                    Validate();
                    FirePropertyChanged (nameof(Position));
                }
            }
        }
        private long _position;

        public string GroupId
        {
            get { return _groupId; }

            set
            {
                if (_groupId != value)
                {
                    _groupId = value;
                    Validate();
                    FirePropertyChanged (nameof(GroupId));
                }
            }
        }
        private string _groupId;

        public string ContextElementName
        {
            get { return _contextElementName; }

            set
            {
                if (_contextElementName != value)
                {
                    _contextElementName = value;
                    Validate();
                    FirePropertyChanged (nameof(ContextElementName));
                }
            }
        }
        private string _contextElementName;

        public string Name
        {
            get { return _name; }

            set
            {
                if (_name != value)
                {
                    _name = value;
                    // Any assignment, including those made by UpdateSuggestedName, marks the name
                    // as not suggested; UpdateSuggestedName sets the flag back right after its own
                    // assignments.
                    WasNameSuggested = false;
                    Validate();
                    FirePropertyChanged (nameof(Name));
                }
            }
        }
        private string _name;
        public EntityId ContextElementId
        {
            get { return _contextElementId; }

            set
            {
                var oldValue = _contextElementId;
                _contextElementId = value;
                Validate();
                // The field is always stored and validated, but a change is announced only when
                // the id goes from null to a value or when EqualsIgnoreVersion reports a different
                // entity. A new version of the same entity is therefore stored without a change
                // event.
                if (oldValue == null && _contextElementId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_contextElementId))
                {
                    FirePropertyChanged(nameof(ContextElementId));
                }
            }
        }
        private EntityId _contextElementId;

        public bool IsInPattern
        {
            get { return _isInPattern; }

            set
            {
                if (_isInPattern != value)
                {
                    _isInPattern = value;
                    Validate();
                    FirePropertyChanged (nameof(IsInPattern));
                }
            }
        }
        private bool _isInPattern;

        public EntityId OwningPatternId
        {
            get { return _owningPatternId; }

            set
            {
                var oldValue = _owningPatternId;
                _owningPatternId = value;
                Validate();
                // Follows the same notification rule as ContextElementId.
                if (oldValue == null && _owningPatternId != null || oldValue != null && !oldValue.EqualsIgnoreVersion(_owningPatternId))
                {
                    FirePropertyChanged(nameof(OwningPatternId));
                }
            }
        }
        private EntityId _owningPatternId;

        public string OwningPatternHierarchicalId
        {
            get { return _owningPatternHierarchicalId; }

            set
            {
                if (_owningPatternHierarchicalId != value)
                {
                    _owningPatternHierarchicalId = value;
                    Validate();
                    FirePropertyChanged (nameof(OwningPatternHierarchicalId));
                }
            }
        }
        private string _owningPatternHierarchicalId;

        public DashBoardItemViewDialogModel()
        {

        }

        public bool IsInOrganization
        {
            get { return _isInOrganization; }

            set
            {
                if (_isInOrganization != value)
                {
                    _isInOrganization = value;
                    Validate();
                    FirePropertyChanged (nameof(IsInOrganization));
                }
            }
        }
        private bool _isInOrganization;

        public bool IsInPortfolio
        {
            get { return _isInPortfolio; }

            set
            {
                if (_isInPortfolio != value)
                {
                    _isInPortfolio = value;
                    Validate();
                    FirePropertyChanged (nameof(IsInPortfolio));
                }
            }
        }
        private bool _isInPortfolio;

        /// <summary>
        /// The name is stored before the id so that UpdateSuggestedName, which reads
        /// ContextElementName, sees the new element. Example: with a suggested Name of 'Sales',
        /// choosing an element named 'Costs' renames the item to 'Costs', while a typed name such
        /// as 'My view' is kept.
        /// </summary>
        internal void SetContextElement(EntityId contextElementId, string contextElementName)
        {
            ContextElementName = contextElementName;
            ContextElementId = contextElementId;
            UpdateSuggestedName();
        }

        /// <summary>
        /// Runs each field check in turn; each check sets or clears the error under its property
        /// name, and only ValidateName and ValidateContextElementId can produce an error.
        /// </summary>
        protected override void Validate ()
        {
            ValidateDashBoardItemTypeName();
            ValidatePosition();
            ValidateGroupId();
            ValidateContextElementName();
            ValidateName();
            ValidateContextElementId();
            ValidateIsInPattern();
            ValidateOwningPatternId();
            ValidateOwningPatternHierarchicalId();
            ValidateIsInOrganization();
            ValidateIsReadOnly();
            ValidateWasNameSuggested();
            ValidateIsInPortfolio();

        }

        private void ValidateDashBoardItemTypeName ()
        {
            string error = null;
            SetValidationError (nameof(DashBoardItemTypeName), error);
        }

        private void ValidatePosition ()
        {
            string error = null;
            SetValidationError (nameof(Position), error);
        }

        private void ValidateGroupId ()
        {
            string error = null;
            SetValidationError (nameof(GroupId), error);
        }

        private void ValidateContextElementName ()
        {
            string error = null;
            SetValidationError (nameof(ContextElementName), error);
        }

        /// <summary>
        /// Null or empty is rejected, but a name made only of spaces passes this check.
        /// </summary>
        private void ValidateName ()
        {
            string error = null;
            if (string.IsNullOrEmpty(_name))
            {
                error = LocalizationService.Localize("DashBoardDialog_Error_NoName");
            }
            SetValidationError (nameof(Name), error);
        }

        /// <summary>
        /// Having no context element is allowed; a chosen one must be accepted by
        /// DashboardTypeService.IsEntityIdValidForViews.
        /// </summary>
        private void ValidateContextElementId ()
        {
            string error = null;
            if (ContextElementId != null && !DashboardTypeService.IsEntityIdValidForViews(ContextElementId))
            {
                error = LocalizationService.Localize("DashBoardDialog_Error_FalseContextElement");
            }
            SetValidationError (nameof(ContextElementId), error);
        }

        private void ValidateIsInPattern ()
        {
            string error = null;
            SetValidationError (nameof(IsInPattern), error);
        }

        private void ValidateOwningPatternId ()
        {
            string error = null;
            SetValidationError (nameof(OwningPatternId), error);
        }

        private void ValidateOwningPatternHierarchicalId ()
        {
            string error = null;
            SetValidationError (nameof(OwningPatternHierarchicalId), error);
        }

        /// <summary>
        /// Each assignment goes through its setter, so Validate and change events run as the values
        /// arrive.
        /// </summary>
        protected override void CopyFromViewData( ViewData viewData )
        {
            var createDashBoardItemViewModel = (DashBoardItemViewDialogData) viewData;

            DashBoardItemTypeName = createDashBoardItemViewModel.DashBoardItemTypeName;
            Position = createDashBoardItemViewModel.Position;
            GroupId = createDashBoardItemViewModel.GroupId;
            ContextElementName = createDashBoardItemViewModel.ContextElementName;
            Name = createDashBoardItemViewModel.Name;
            ContextElementId = createDashBoardItemViewModel.ContextElementId;
            IsInPattern = createDashBoardItemViewModel.IsInPattern;
            OwningPatternId = createDashBoardItemViewModel.OwningPatternId;
            OwningPatternHierarchicalId = createDashBoardItemViewModel.OwningPatternHierarchicalId;
            IsInOrganization = createDashBoardItemViewModel.IsInOrganization;
            // The portfolio flag comes from the current workspace context, not from the view data.
            IsInPortfolio = WorkspaceService.CurrentContextIsPortfolio();
            // Fills an empty loaded name with the context element name, or marks a loaded name
            // that already equals it as suggested.
            UpdateSuggestedName();

            // A blank type name falls back to the fixed view item type name.
            if (string.IsNullOrWhiteSpace(DashBoardItemTypeName))
                DashBoardItemTypeName = "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardItems.DashBoardViewItem";
        }

        /// <summary>
        /// Writes back six values; the pattern, organization, portfolio and read-only flags are
        /// read in or derived but not copied out.
        /// </summary>
        protected override void CopyToViewData( ViewData viewData )
        {
            var dashBoardItemViewDialogData = (DashBoardItemViewDialogData) viewData;
            dashBoardItemViewDialogData.DashBoardItemTypeName = DashBoardItemTypeName;
            dashBoardItemViewDialogData.Position = Position;
            dashBoardItemViewDialogData.GroupId = GroupId;
            dashBoardItemViewDialogData.ContextElementName = ContextElementName;
            dashBoardItemViewDialogData.Name = Name;
            dashBoardItemViewDialogData.ContextElementId = ContextElementId;
        }

        /// <summary>
        /// Observes the dialog's own entity, its context element and its owning pattern, each only
        /// when set.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
            {
                yield return EntityId;
            }

            if (ContextElementId != null)
            {
                yield return ContextElementId;
            }

            if (OwningPatternId != null)
            {
                yield return OwningPatternId;
            }
        }
        /// <summary>
        /// Unlike the other setters, this one does not re-run Validate.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isReadOnly; }

            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged (nameof(IsReadOnly));
                }
            }
        }
        private bool _isReadOnly;
        /// <summary>
        /// Works in two stages. First, an empty Name is filled with the suggestion, and a non-empty
        /// Name that already equals the suggestion is marked as suggested. Then, unless a refresh
        /// is under way, a Name marked as suggested is replaced with the current suggestion.
        /// Example: an empty Name with ContextElementName 'Costs' gives Name 'Costs' with the flag
        /// set, while a typed 'Q1' stays 'Q1'.
        /// </summary>
        private void UpdateSuggestedName ( bool alwaysOverrideSuggestedName = false )
        {
            if (string.IsNullOrEmpty(Name))
            {
                Name = GetSuggestedName();
                // Set after the assignment because the Name setter has just cleared it.
                WasNameSuggested = true;
            }
            else
            {
                if (!WasNameSuggested && IsNameSuggested)
                    WasNameSuggested = true;
            }

            // During a refresh only the first stage runs, so a suggested name is not re-derived.
            if (IsRefreshing)
                return;

            if (WasNameSuggested || alwaysOverrideSuggestedName)
            {
                Name = GetSuggestedName();
                WasNameSuggested = true;
            }
        }

        /// <summary>
        /// True when Name equals the current suggestion, as with a stored name that matches the
        /// context element name.
        /// </summary>
        private bool IsNameSuggested
        {
            get
            {
                return Name == GetSuggestedName();
            }
        }

        /// <summary>
        /// The suggestion is just the context element name, which may be null.
        /// </summary>
        private string GetSuggestedName()
        {
            return ContextElementName;
        }


        /// <summary>
        /// True while Name holds a suggested value; UpdateSuggestedName replaces Name only while
        /// this is set.
        /// </summary>
        private bool WasNameSuggested { get; set; }
        private void ValidateIsInOrganization()
        {
            string error = null;
            SetValidationError(nameof(IsInOrganization), error);
        }

        private void ValidateIsReadOnly()
        {
            string error = null;
            SetValidationError(nameof(IsReadOnly), error);
        }

        private void ValidateWasNameSuggested()
        {
            string error = null;
            SetValidationError(nameof(WasNameSuggested), error);
        }

        private void ValidateIsInPortfolio()
        {
            string error = null;
            SetValidationError(nameof(IsInPortfolio), error);
        }
    }
}
