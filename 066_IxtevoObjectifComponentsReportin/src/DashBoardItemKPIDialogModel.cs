using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Configuration;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Enumeration;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Extensions;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels
{
    /// <summary>
    /// Represents a ViewModel for a dashboard dialog
    /// </summary>
    [ViewModel(typeof(DashBoardItemKPIDialogData))]
    public class DashBoardItemKPIDialogModel : ValidatingViewModel
    {
        private string _dashBoardItemTypeName;
        private string _contextElementName;
        private bool _isInOrganization;
        private bool _isInPortfolio;
        private string _name;
        private EntityId _contextElementId;
        private DashBoardItemTypeViewModel _dashBoardItemType;
        private string _projectName;
        private long _position;
        private bool _isInPattern;
        private EntityId _owningPatternId;
        private string _owningPatternHierarchicalId;
        private string _contextStereoTypeName;
        private EntityId _contextStereoTypeId;
        private string _kPIConfiguration;
        private bool _includeHierarchy;
        private DashBoardItemContextKind _contextKind;
        private TargetContextElementEntityTypeKind _targetContextElementEntityTypeId;
        private bool _isReadOnly;
        private string _contextStereoTypeHierarchy;
        private string _groupId;
        private DashBoardItemDetailedType _dashBoardItemDetailedType;

        /// <summary>
        /// Initializes a new instance of the <see cref="DashBoardItemKPIDialogModel"/> class.
        /// </summary>
        public DashBoardItemKPIDialogModel()
        {
            // The read-only wrapper must exist before the setters below run, because
            // DashBoardItemTypeName and GetTargetContextElementEntityTypeId read
            // AvailableDashBoardItemTypes; the backing list is filled later by CopyFromViewData.
            AvailableDashBoardItemTypes = new ReadOnlyObservableCollection<DashBoardItemTypeViewModel>(_availableDashBoardItemTypes);
            // Setting IsInOrganization to true forces ContextKind to Organization here, so a
            // dialog opened inside an organization starts with that context kind.
            IsInOrganization = WorkspaceService.GetActiveOrganization() != null;
            IsInPortfolio = WorkspaceService.CurrentContextIsPortfolio();
        }

        /// <summary>
        /// Indicates whether the context is an organization.
        /// </summary>
        public bool IsInOrganization
        {
            get
            {
                return _isInOrganization;
            }

            set
            {
                if (_isInOrganization != value)
                {
                    _isInOrganization = value;

                    // Only the switch to true changes ContextKind; clearing the flag leaves
                    // ContextKind as it was.
                    if (_isInOrganization)
                    {
                        ContextKind = DashBoardItemContextKind.Project;
                    }

                    Validate();
                    FirePropertyChanged("IsInOrganization");
                }
            }
        }

        /// <summary>
        /// Indicates whether the context is an portfolio.
        /// </summary>
        public bool IsInPortfolio
        {
            get
            {
                return _isInPortfolio;
            }

            set
            {
                if (_isInPortfolio != value)
                {
                    _isInPortfolio = value;

                    Validate();
                    FirePropertyChanged("IsInPortfolio");
                }
            }
        }

        /// <summary>
        /// Gets or sets the DashBoardItemTypeName
        /// </summary>
        public string DashBoardItemTypeName
        {
            get
            {
                return _dashBoardItemTypeName;
            }

            set
            {
                if (_dashBoardItemTypeName != value)
                {
                    _dashBoardItemTypeName = value;
                    // _dashBoardItemType is looked up before OnDashboardItemTypeChanged runs, so
                    // anything it reads through DashBoardItemType sees the type for the new name.

                    // FirstOrDefault leaves _dashBoardItemType null when no available type has
                    // this name, for example while the list is still empty during loading.
                    _dashBoardItemType = AvailableDashBoardItemTypes.FirstOrDefault(type => type.Name == _dashBoardItemTypeName);
                    OnDashboardItemTypeChanged();
                    FirePropertyChanged("DashBoardItemType");
                    FirePropertyChanged("DashBoardItemDetailedType");
                    Validate();
                    FirePropertyChanged("DashBoardItemTypeName");
                }
            }
        }

        /// <summary>
        /// Gets or sets the DashBoardItemType
        /// </summary>
        public DashBoardItemTypeViewModel DashBoardItemType
        {
            get
            {
                return _dashBoardItemType;
            }

            set
            {
                if (_dashBoardItemType != value)
                {
                    _dashBoardItemType = value;
                    // A null value clears the name. The field
                    // is already set, so assigning DashBoardItemTypeName then only refreshes the
                    // name and its dependants.
                    DashBoardItemTypeName = value?.Name;
                    FirePropertyChanged("DashBoardItemType");
                }
            }
        }

        private void OnDashboardItemTypeChanged()
        {
            // GetTargetContextElementEntityTypeId may pick a default item type when the name is
            // null, which re-enters DashBoardItemTypeName and this method. The ordering of the
            // steps below depends on that.
            TargetContextElementEntityTypeId = GetTargetContextElementEntityTypeId(_dashBoardItemTypeName);

            // ContextKind must be set before the project check below, because that check only
            // applies to the Element kind.
            UpdateContextKind();

            // The detailed type is settled before the name suggestion, because GetSuggestedName
            // includes it.
            UpdateDetailedType();

            // A project selected as context element is cleared when the kind is Element.
            // CopyToViewData later replaces the stored context element with the active project for
            // this kind.
            if (ContextKind == DashBoardItemContextKind.Element && ContextElementId != null && ContextElementId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Project")
            {
                SetContextElement(null, null);
            }

            // Passing true replaces any user-entered name with a fresh suggestion whenever the
            // item type changes.
            UpdateSuggestedName(true);

            // This only warns. The context element is kept, and ValidateContextElementId reports
            // the error for non-Element kinds.
            if (!DashboardTypeService.IsEntityIdValidForKPIs(ContextElementId, DashBoardItemTypeName))
            {
                if (!string.IsNullOrEmpty(ContextElementName))
                {
                    OutputProvider.Instance.AddMessage(MessageType.Warning, "DashBoardService_Exception_ContextElementDefault");
                }
            }
        }

        private void UpdateContextKind()
        {
            // Only StereoTypePerStateIndicatorItem uses the Element kind; every other type falls
            // back to Organization. The ContextKind setter may still force Organization when
            // IsInOrganization is true.
            ContextKind = DashBoardItemTypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardItems.StereoTypePerStateIndicatorItem" ? DashBoardItemContextKind.Element : DashBoardItemContextKind.Project;
        }

        /// <summary>
        /// Updates the suggested name by either
        /// <list type="">
        ///     <item> 1: setting the name if it's empty</item>
        ///     <item> 2: setting it to the suggested name, if it was already suggested earlier</item>
        ///     <item> 3: leaving the name unchanged (because it was provided by the user after a previous suggestion.)</item>
        /// </list>
        /// </summary>
        /// <param name="alwaysOverrideSuggestedName">
        /// When set to true, name suggestion will replace any user-entered value after the first round in which a name was suggested automatically.
        /// Use with caution!
        /// </param>
        private void UpdateSuggestedName(bool alwaysOverrideSuggestedName = false)
        {
            // An empty name always receives a suggestion. The Name setter clears WasNameSuggested,
            // so the flag has to be set again afterwards.
            if (string.IsNullOrEmpty(Name))
            {
                // If no name has been provided by the user, suggest a name.
                Name = GetSuggestedName();
                WasNameSuggested = true;
            }
            else if (!WasNameSuggested && IsNameSuggested)
            {
                // If the user has entered a name that coincides with the suggested name, we can assume that there was a suggestion.
                WasNameSuggested = true;
            }

            // IsRefreshing is checked only after the empty-name case, so an empty name is filled
            // in even during a refresh.
            if (IsRefreshing)
            {
                // During copying of data from the view model to the data, we must not provide suggestions as the user has already completed his input and changing his name is undesired.
                return;
            }
            // Name is assigned through its setter, which resets WasNameSuggested; the next line
            // restores the flag so later suggestions keep following.
            if (WasNameSuggested || alwaysOverrideSuggestedName)
            {
                // If there is already a suggested name, we update the suggestion whenever the suggestion changes.
                Name = GetSuggestedName();
                WasNameSuggested = true;
            }
        }

        /// <summary>
        /// Updates the <see cref="DashBoardItemDetailedType"/> according to the <c>DashBoardItemType</c>.
        /// </summary>
        /// <remarks>
        /// Automatically sets this value to the default of the <c>DashBoardItemType</c> if the old value was <see cref=" DashBoardItemDetailedType.Undefined"/>.
        /// </remarks>
        private void UpdateDetailedType()
        {
            // Detailed types are reset to None when no item type is resolved or the item type
            // offers none. This keeps a stale value from a previous type from being stored.
            if (DashBoardItemType == null || !DashBoardItemType.AvailableDetailedTypes.Any())
            {
                DashBoardItemDetailedType = DashBoardItemDetailedType.Undefined;
                return;
            }

            // If DashBoardItemDetailedType is not available for this DashBoardItemType, fall back to none.
            if (!DashBoardItemType.AvailableDetailedTypes.Contains(DashBoardItemDetailedType))
            {
                DashBoardItemDetailedType = DashBoardItemDetailedType.Undefined;
            }

            // If DashBoardItemDetailedType is none (either old one or fallback), automatically set it to the default (if there is one)
            if (DashBoardItemDetailedType == DashBoardItemDetailedType.Undefined)
            {
                // The default is applied only when it is also listed as available, so a default
                // outside the list leaves the value at None.
                if (DashBoardItemType.AvailableDetailedTypes.Contains(DashBoardItemType.DefaultDetailedType))
                {
                    DashBoardItemDetailedType = DashBoardItemType.DefaultDetailedType;
                }
            }
        }

        /// <summary>
        /// Indicates whether the current name was automatically suggested, i.e. is equal to <see cref="GetSuggestedName()"/>.
        /// </summary>
        private bool IsNameSuggested => Name == GetSuggestedName();

        /// <summary>
        /// Gets a suggestion for the name.
        /// </summary>
        private string GetSuggestedName()
        {
            return DashboardTypeService.GetSuggestedNameForKPI(DashBoardItemTypeName, DashBoardItemDetailedType, ContextElementName, ContextStereoTypeName);
        }

        /// <summary>
        /// Gets a value indicating whether the name was suggested in the past.
        /// </summary>
        private bool WasNameSuggested { get; set; }

        /// <summary>
        /// Gets the EntityTypeId of the context element.
        /// </summary>
        /// <param name="itemTypeName">The kpi type name to determine the context element kind.</param>
        public TargetContextElementEntityTypeKind GetTargetContextElementEntityTypeId(string itemTypeName)
        {
            // A null type name with a non-empty list selects a default type, preferring
            // EarnedValueIndicatorItem and otherwise taking the first one. This is a side effect
            // of a method named like a getter.
            if (itemTypeName == null && AvailableDashBoardItemTypes.Any())
            {
                DashBoardItemType =
                    AvailableDashBoardItemTypes.Any(
                        type =>
                            type.Name ==
                            "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.EarnedValueIndicatorItem")
                        ? AvailableDashBoardItemTypes.FirstOrDefault(kpi => kpi.Name == "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.EarnedValueIndicatorItem")
                        : AvailableDashBoardItemTypes.FirstOrDefault();
                // DashBoardItemTypeName was updated by the DashBoardItemType setter above, so the
                // chosen default type decides the result.
                itemTypeName = DashBoardItemTypeName;
            }

            // StereoTypePerStateIndicatorItem allows both elements and activities; every other
            // type, including a null name with an empty list, targets activities only.
            return itemTypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardItems.StereoTypePerStateIndicatorItem"
                ? TargetContextElementEntityTypeKind.ElementOrActivity
                : TargetContextElementEntityTypeKind.Activity;
        }

        /// <summary>
        /// Gets or sets the ContextElementName
        /// </summary>
        public string ContextElementName
        {
            get
            {
                return _contextElementName;
            }

            internal set
            {
                if (_contextElementName != value)
                {
                    _contextElementName = value;
                    FirePropertyChanged("ContextElementName");
                }
            }
        }

        /// <summary>
        /// Gets or sets the DashBoardItemName
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }

            set
            {
                if (_name != value)
                {
                    _name = value;
                    // Any assignment, including one made by UpdateSuggestedName, marks the name as
                    // user-entered; callers that suggest a name set the flag back afterwards.
                    WasNameSuggested = false;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Gets or sets the ContextElementId
        /// </summary>
        public EntityId ContextElementId
        {
            get
            {
                return _contextElementId;
            }

            set
            {
                // Unlike most setters, this assigns and validates on every call. Change
                // notification compares ignoring the version, so a newer version of the same
                // entity raises no event.
                EntityId old = _contextElementId;
                _contextElementId = value;
                Validate();

                // Going from a value back to null raises the event, because EqualsIgnoreVersion is
                // called with null.
                if ((old == null && _contextElementId != null) || (old != null && !old.EqualsIgnoreVersion(_contextElementId)))
                {
                    FirePropertyChanged("ContextElementId");
                }
            }
        }

        /// <summary>
        /// Gets the AvailableDashBoardItemTypes
        /// </summary>
        public ReadOnlyObservableCollection<DashBoardItemTypeViewModel> AvailableDashBoardItemTypes { get; private set; }

        private readonly ViewModelCollection<DashBoardItemTypeViewModel> _availableDashBoardItemTypes = new ViewModelCollection<DashBoardItemTypeViewModel>();

        #region Validation

        /// <summary>invalidates dependent fields</summary>
        /// <remarks>Can be called multiple times, even without changes in the dependant properties</remarks>
        protected override void Validate()
        {
            // Every property setter calls this, so all checks run on each change; the order
            // matters little because only Name, ContextElementId and the stereotype checks can
            // produce errors.
            ValidateDashBoardItemTypeName();
            ValidateContextElementName();
            ValidateName();
            ValidateContextElementId();
            ValidateAvailableDashBoardItemTypes();
            ValidateIsInOrganization();
            ValidateProjectName();
            ValidatePosition();
            ValidateIsInPattern();
            ValidateOwningPatternId();
            ValidateOwningPatternHierarchicalId();
            ValidateContextStereoTypeName();
            ValidateContextStereoTypeId();
            ValidateKPIConfiguration();
            ValidateIncludeHierarchy();
            ValidateContextKind();
            ValidateTargetContextElementEntityTypeId();
            ValidateIsReadOnly();
            ValidateContextStereoTypeHierarchy();
            ValidateWasNameSuggested();
            ValidateGroupId();
            ValidateDashBoardItemDetailedType();
            ValidateDashBoardItemType();
            ValidateIsInPortfolio();
        }

        private void ValidateDashBoardItemTypeName()
        {
            string error = null;

            SetValidationError("DashBoardItemTypeName", error);
        }

        /// <summary>
        /// Validates the ContextElementName
        /// </summary>
        private void ValidateContextElementName()
        {
            string error = null;

            SetValidationError("ContextElementName", error);
        }

        /// <summary>
        /// Validates the DashboardItemName
        /// </summary>
        private void ValidateName()
        {
            string error = null;

            if (string.IsNullOrEmpty(_name))
            {
                error = LocalizationService.Localize("DashBoardDialog_Error_NoName");
            }
            SetValidationError("Name", error);
        }

        /// <summary>
        /// Validates the ContextElementId
        /// </summary>
        private void ValidateContextElementId()
        {
            string error = null;

            // The Element kind is exempt, because CopyToViewData replaces the context element with
            // the active project for that kind.
            if (ContextKind != DashBoardItemContextKind.Element && ContextElementId != null
                && !DashboardTypeService.IsEntityIdValidForKPIs(ContextElementId, DashBoardItemTypeName))
            {
                error = LocalizationService.Localize("DashBoardDialog_Error_FalseContextElement");
            }
            SetValidationError("ContextElementId", error);
        }

        /// <summary>
        /// Validates the AvailableDashBoardItemTypes
        /// </summary>
        private void ValidateAvailableDashBoardItemTypes()
        {
            string error = null;
            SetValidationError("AvailableDashBoardItemTypes", error);
        }

        #endregion Validation

        protected override void CopyFromViewData(ViewData viewData)
        {
            var vd = (DashBoardItemKPIDialogData)viewData;

            // The type name is copied first, which triggers OnDashboardItemTypeChanged while the
            // available types are still empty. That is why DashBoardItemType is resolved again
            // after the collection is loaded below.
            DashBoardItemTypeName = vd.DashBoardItemTypeName;
            ContextElementName = vd.ContextElementName;
            // Assigning Name clears WasNameSuggested; UpdateSuggestedName at the end sets it again
            // if the stored name matches the current suggestion.
            Name = vd.Name;
            ContextElementId = vd.ContextElementId;
            ProjectName = vd.ProjectName;
            Position = vd.Position;
            IsInPattern = vd.IsInPattern;
            OwningPatternId = vd.OwningPatternId;
            OwningPatternHierarchicalId = vd.OwningPatternHierarchicalId;
            ContextStereoTypeName = vd.ContextStereoTypeName;
            ContextStereoTypeId = vd.ContextStereoTypeId;
            KPIConfiguration = vd.KPIConfiguration;
            IncludeHierarchy = vd.IncludeHierarchy;
            ContextKind = vd.ContextKind;
            ContextStereoTypeHierarchy = vd.ContextStereoTypeHierarchy;
            GroupId = vd.GroupId;
            DashBoardItemDetailedType = vd.DashBoardItemDetailedType;

            _availableDashBoardItemTypes.CopyFromViewDataCollection(this, vd.AvailableDashBoardItemTypes);

            // This is the first point where the type list is populated, so the lookup can succeed;
            // if the name is not found, null is assigned and any previously selected type is cleared.
            DashBoardItemType = AvailableDashBoardItemTypes.FirstOrDefault(type => type.Name == DashBoardItemTypeName);

            UpdateContextKind();

            TargetContextElementEntityTypeId = GetTargetContextElementEntityTypeId(DashBoardItemTypeName);

            // Values from the stored XML override the stereotype, hierarchy, context kind and
            // detailed type copied above from the view data.
            if (!string.IsNullOrEmpty(KPIConfiguration))
            {
                var config = ReportingViewDatas.Configuration.KPIConfiguration.FromXml(KPIConfiguration);

                IncludeHierarchy = config.IncludeElementHierarchy;

                var stereoTypeInfo = config.InitContextStereoTypeInfo();
                ContextStereoTypeId = stereoTypeInfo.ContextStereoTypeId;
                ContextStereoTypeHierarchy = stereoTypeInfo.ContextStereoTypeHierarchy;
                ContextStereoTypeName = stereoTypeInfo.ContextStereoTypeName;
                ContextKind = config.ContextKind;

                DashBoardItemDetailedType = config.DetailedType;
            }

            // For legacy configurations: No DashBoardItemDetailedType specified in previous configurations, indicated by the default value "None"
            UpdateDetailedType();

            if (ContextKind == DashBoardItemContextKind.Element && ContextElementId != null && ContextElementId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Project")
            {
                SetContextElement(null, null);
            }

            // Called without the override, so a loaded name the user chose is kept unless it is
            // empty or equals the current suggestion.
            UpdateSuggestedName();
        }

        protected override void CopyToViewData(ViewData viewData)
        {
            var vd = (DashBoardItemKPIDialogData)viewData;
            vd.DashBoardItemTypeName = DashBoardItemTypeName;
            vd.Name = Name;
            vd.ContextElementId = ContextElementId;
            vd.ProjectName = ProjectName;
            vd.Position = Position;
            vd.KPIConfiguration = KPIConfiguration;
            vd.GroupId = GroupId;
            vd.AvailableDashBoardItemTypes = _availableDashBoardItemTypes.GetViewDataCollection<DashBoardItemTypeViewData>();
            
            // For the Element kind the hierarchy is always included and the stored context element
            // becomes the active project. The chosen element is not written to the view data.
            if (ContextKind == DashBoardItemContextKind.Element)
            {
                // This assignment runs before the configuration below is built, so
                // config.IncludeElementHierarchy picks it up.
                IncludeHierarchy = true;
                ViewModel projectVm = WorkspaceService.GetActiveProject();

                if (projectVm == null)
                    throw new ArgumentNullException("project", "The current project could not be found.");

                vd.ContextElementId = projectVm.EntityId;
            }

            // The existing XML is parsed so that settings this dialog does not edit are kept; the
            // fields set below then overwrite it.
            ReportingViewDatas.Configuration.KPIConfiguration config = !string.IsNullOrEmpty(KPIConfiguration) ? ReportingViewDatas.Configuration.KPIConfiguration.FromXml(KPIConfiguration) : new ReportingViewDatas.Configuration.KPIConfiguration();

            config.IncludeElementHierarchy = IncludeHierarchy;
            config.DetailedType = DashBoardItemDetailedType;

            // Only the Id part of the stereotype id is stored. ContextStereoTypeName is not
            // written, and CopyFromViewData rebuilds it through InitContextStereoTypeInfo.
            config.ContextStereoTypeId = ContextStereoTypeId != null ? ContextStereoTypeId.Id : null;
            config.ContextStereoTypeHierarchy = ContextStereoTypeHierarchy;

            config.ContextKind = ContextKind;

            vd.KPIConfiguration = config.ToXml();
        }

        protected override IEnumerable<EntityId> GetObservedEntityIds()
        {
            if (EntityId != null)
                yield return EntityId;
            if (ContextElementId != null)
                yield return ContextElementId;
            if (OwningPatternId != null)
                yield return OwningPatternId;
            if (ContextStereoTypeId != null)
                yield return ContextStereoTypeId;
        }

        /// <summary>
        /// Sets the context element to the current last selected element or activity.
        /// </summary>
        internal void SetContextElement(EntityId entityId, string activityName)
        {
            // The name is set before the id so the suggestion made at the end sees both values
            // together.
            ContextElementName = activityName;
            ContextElementId = entityId;

            // Without the override, a name the user typed is kept; only an empty or previously
            // suggested name follows the new element.
            UpdateSuggestedName(false);
        }

        /// <summary>
        /// Validates the IsInOrganization value.
        /// </summary>
        private void ValidateIsInOrganization()
        {
            string error = null;
            SetValidationError("IsInOrganization", error);
        }

        /// <summary>
        /// Gets or sets the ProjectName.
        /// </summary>
        public string ProjectName
        {
            get
            {
                return _projectName;
            }

            set
            {
                if (_projectName != value)
                {
                    _projectName = value;
                    Validate();
                    FirePropertyChanged("ProjectName");
                }
            }
        }

        /// <summary>
        /// Validates the ProjectName.
        /// </summary>
        private void ValidateProjectName()
        {
            string error = null;
            SetValidationError("ProjectName", error);
        }

        /// <summary>
        /// Gets or sets the Position.
        /// </summary>
        public long Position
        {
            get
            {
                return _position;
            }

            set
            {
                if (_position != value)
                {
                    _position = value;
                    Validate();
                    FirePropertyChanged("Position");
                }
            }
        }

        /// <summary>
        /// Validates the Position.
        /// </summary>
        private void ValidatePosition()
        {
            string error = null;
            SetValidationError("Position", error);
        }

        /// <summary>
        /// Gets or sets the IsInPattern.
        /// </summary>
        public bool IsInPattern
        {
            get
            {
                return _isInPattern;
            }

            set
            {
                if (_isInPattern != value)
                {
                    _isInPattern = value;
                    Validate();
                    FirePropertyChanged("IsInPattern");
                }
            }
        }

        /// <summary>
        /// Validates the IsInPattern.
        /// </summary>
        private void ValidateIsInPattern()
        {
            string error = null;
            SetValidationError("IsInPattern", error);
        }

        /// <summary>
        /// Gets or sets the OwningPatternId.
        /// </summary>
        public EntityId OwningPatternId
        {
            get
            {
                return _owningPatternId;
            }

            set
            {
                EntityId oldValue = _owningPatternId;
                _owningPatternId = value;
                Validate();

                if ((oldValue == null && _owningPatternId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_owningPatternId)))
                {
                    FirePropertyChanged("OwningPatternId");
                }
            }
        }

        /// <summary>
        /// Gets or sets the OwningPatternHierarchicalId.
        /// </summary>
        public string OwningPatternHierarchicalId
        {
            get
            {
                return _owningPatternHierarchicalId;
            }

            set
            {
                if (_owningPatternHierarchicalId != value)
                {
                    _owningPatternHierarchicalId = value;
                    Validate();
                    FirePropertyChanged("OwningPatternHierarchicalId");
                }
            }
        }

        /// <summary>
        /// Validates the OwningPatternId.
        /// </summary>
        private void ValidateOwningPatternId()
        {
            string error = null;
            SetValidationError("OwningPatternId", error);
        }

        /// <summary>
        /// Validates the OwningPatternHierarchicalId.
        /// </summary>
        private void ValidateOwningPatternHierarchicalId()
        {
            string error = null;
            SetValidationError("OwningPatternHierarchicalId", error);
        }

        /// <summary>
        /// Gets or sets the ContextStereoTypeName.
        /// </summary>
        public string ContextStereoTypeName
        {
            get
            {
                return _contextStereoTypeName;
            }

            set
            {
                if (_contextStereoTypeName != value)
                {
                    _contextStereoTypeName = value;
                    // The suggestion is refreshed before validation so a stereotype-based name
                    // appears together with any clearing of the stereotype error.
                    UpdateSuggestedName(false);
                    Validate();
                    FirePropertyChanged("ContextStereoTypeName");
                }
            }
        }

        /// <summary>
        /// Gets or sets the ContextStereoTypeId.
        /// </summary>
        public EntityId ContextStereoTypeId
        {
            get
            {
                return _contextStereoTypeId;
            }

            set
            {
                EntityId oldValue = _contextStereoTypeId;
                _contextStereoTypeId = value;
                Validate();

                if ((oldValue == null && _contextStereoTypeId != null) || (oldValue != null && !oldValue.EqualsIgnoreVersion(_contextStereoTypeId)))
                {
                    FirePropertyChanged("ContextStereoTypeId");
                }
            }
        }

        /// <summary>
        /// Validates the ContextStereoTypeName.
        /// </summary>
        private void ValidateContextStereoTypeName()
        {
            string error = null;
            // A stereotype is required only for StereoTypePerStateIndicatorItem; the id check
            // below reports the same message under its own property.
            bool hasError = string.IsNullOrEmpty(ContextStereoTypeName) && DashBoardItemTypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardItems.StereoTypePerStateIndicatorItem";

            if (hasError)
            {
                error = LocalizationService.Localize("DashBoardDialog_Error_NoContextStereoType");
            }

            SetValidationError("ContextStereoTypeName", error);
        }

        /// <summary>
        /// Validates the ContextStereoTypeId.
        /// </summary>
        private void ValidateContextStereoTypeId()
        {
            string error = null;
            bool hasError = ContextStereoTypeId == null && DashBoardItemTypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardItems.StereoTypePerStateIndicatorItem";

            if (hasError)
            {
                error = LocalizationService.Localize("DashBoardDialog_Error_NoContextStereoType");
            }

            SetValidationError("ContextStereoTypeId", error);
        }

        /// <summary>
        /// Gets or sets the KpiConfiguration.
        /// </summary>
        public string KPIConfiguration
        {
            get
            {
                return _kPIConfiguration;
            }
            set
            {
                if (_kPIConfiguration != value)
                {
                    _kPIConfiguration = value;
                    Validate();
                    FirePropertyChanged("KPIConfiguration");
                }
            }
        }

        /// <summary>
        /// Gets or sets the indicator, whether to include child elements.
        /// </summary>
        public bool IncludeHierarchy
        {
            get
            {
                return _includeHierarchy;
            }
            set
            {
                if (_includeHierarchy != value)
                {
                    _includeHierarchy = value;
                    Validate();
                    FirePropertyChanged("IncludeHierarchy");
                }
            }
        }

        /// <summary>
        /// Validates the KPIConfiguration.
        /// </summary>
        private void ValidateKPIConfiguration()
        {
            string error = null;
            SetValidationError("KPIConfiguration", error);
        }

        /// <summary>
        /// Validates the IncludeHierarchy.
        /// </summary>
        private void ValidateIncludeHierarchy()
        {
            string error = null;
            SetValidationError("IncludeHierarchy", error);
        }

        /// <summary>
        /// Gets or sets the ContextKind.
        /// </summary>
        public DashBoardItemContextKind ContextKind
        {
            get
            {
                return _contextKind;
            }

            set
            {
                if (_contextKind != value)
                {
                    _contextKind = value;

                    // While IsInOrganization is true, every assigned kind becomes Organization,
                    // and the event fires even when the stored value stays the same.
                    if (IsInOrganization)
                    {
                        _contextKind = DashBoardItemContextKind.Project;
                    }

                    Validate();
                    FirePropertyChanged("ContextKind");
                }
            }
        }

        /// <summary>
        /// Validates the ContextKind.
        /// </summary>
        private void ValidateContextKind()
        {
            string error = null;
            SetValidationError("ContextKind", error);
        }

        /// <summary>
        /// Gets a collection of available DashBoardItemContextKinds.
        /// </summary>
        public IEnumerable<DashBoardItemContextKind> ContextKinds
        {
            get
            {
                // Lists every enum value, including any that this dialog does not otherwise
                // handle.
                return Enum.GetValues(typeof(DashBoardItemContextKind)).Cast<DashBoardItemContextKind>();
            }
        }

        /// <summary>
        /// Gets or sets the TargetContextElementEntityTypeId.
        /// </summary>
        public TargetContextElementEntityTypeKind TargetContextElementEntityTypeId
        {
            get
            {
                return _targetContextElementEntityTypeId;
            }

            set
            {
                if (_targetContextElementEntityTypeId == value)
                    return;

                _targetContextElementEntityTypeId = value;
                Validate();
                FirePropertyChanged("TargetContextElementEntityTypeId");
            }
        }

        /// <summary>
        /// Validates the TargetContextElementEntityTypeId.
        /// </summary>
        private void ValidateTargetContextElementEntityTypeId()
        {
            string error = null;
            SetValidationError("TargetContextElementEntityTypeId", error);
        }

        /// <summary>
        /// Gets or sets the IsReadOnly.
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
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        /// <summary>
        /// Validates the IsReadOnly.
        /// </summary>
        private void ValidateIsReadOnly()
        {
            string error = null;
            SetValidationError("IsReadOnly", error);
        }

        /// <summary>
        /// Gets or sets the ContextStereoTypeHierarchy.
        /// </summary>
        public string ContextStereoTypeHierarchy
        {
            get
            {
                return _contextStereoTypeHierarchy;
            }

            set
            {
                if (_contextStereoTypeHierarchy != value)
                {
                    _contextStereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("ContextStereoTypeHierarchy");
                }
            }
        }

        /// <summary>
        /// Validates the ContextStereoTypeHierarchy.
        /// </summary>
        private void ValidateContextStereoTypeHierarchy()
        {
            string error = null;
            SetValidationError("ContextStereoTypeHierarchy", error);
        }

        /// <summary>
        /// Validates the WasNameSuggested.
        /// </summary>
        private void ValidateWasNameSuggested()
        {
            string error = null;
            SetValidationError("WasNameSuggested", error);
        }

        /// <summary>
        /// Gets or sets the GroupId.
        /// </summary>
        public string GroupId
        {
            get
            {
                return _groupId;
            }

            set
            {
                if (_groupId != value)
                {
                    _groupId = value;
                    Validate();
                    FirePropertyChanged("GroupId");
                }
            }
        }

        /// <summary>
        /// Validates the GroupId.
        /// </summary>
        private void ValidateGroupId()
        {
            string error = null;
            SetValidationError("GroupId", error);
        }

        /// <summary>
        /// Gets or sets the DashBoardItemDetailedType.
        /// </summary>
        public DashBoardItemDetailedType DashBoardItemDetailedType
        {
            get
            {
                return _dashBoardItemDetailedType;
            }

            set
            {
                if (_dashBoardItemDetailedType != value)
                {
                    _dashBoardItemDetailedType = value;
                    // The name is re-suggested before validation and notification, so listeners
                    // see the name and detailed type already consistent.
                    UpdateSuggestedName(false);
                    Validate();
                    FirePropertyChanged("DashBoardItemDetailedType");
                }
            }
        }

        /// <summary>
        /// Creates a new AvailableDashBoardItemTypes item.
        /// </summary>
        public DashBoardItemTypeViewModel CreateItemInAvailableDashBoardItemTypes(bool localInitialization)
        {
            DashBoardItemTypeViewModel item;
            if (localInitialization)
            {
                item = new DashBoardItemTypeViewModel();
                item.InitNew(EntityId, this);
            }
            else
            {
                // Zero and a null conversation are passed through to the service unchanged.
                item = ViewModelService.InitViewModel<DashBoardItemTypeViewModel>(this, 0, null);
            }
            
            // Adding through this collection registers the item with this model as its owner;
            // RemoveItemFromAvailableDashBoardItemTypes does not reset DashBoardItemType if the
            // removed item was the one selected.
            _availableDashBoardItemTypes.Add(this, item);
            return item;
        }

        /// <summary>
        /// Validates the DashBoardItemDetailedType.
        /// </summary>
        private void ValidateDashBoardItemDetailedType()
        {
            string error = null;
            SetValidationError("DashBoardItemDetailedType", error);
        }

        protected override List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_availableDashBoardItemTypes.Cast<ViewModel>());
            return children;
        }

        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "AvailableDashBoardItemTypes")
            {
                // The child is added without passing the owner here; its parent is set below for
                // every path.
                _availableDashBoardItemTypes.Add((DashBoardItemTypeViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        /// <summary>
        /// Validates the DashBoardItemType.
        /// </summary>
        private void ValidateDashBoardItemType()
        {
            string error = null;
            SetValidationError("DashBoardItemType", error);
        }

        /// <summary>
        /// Removes an item from the AvailableDashBoardItemTypes.
        /// </summary>
        public void RemoveItemFromAvailableDashBoardItemTypes(DashBoardItemTypeViewModel item)
        {
            _availableDashBoardItemTypes.Remove(item);
        }

        /// <summary>
        /// Validates the IsInPortfolio value.
        /// </summary>
        private void ValidateIsInPortfolio()
        {
            string error = null;
            SetValidationError("IsInPortfolio", error);
        }
    }
}
