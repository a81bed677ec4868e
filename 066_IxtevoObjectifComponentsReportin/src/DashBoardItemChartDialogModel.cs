/*
 * Backs the create/edit dialog of a dashboard chart item: it holds the item's type, name, context
 * element, stereotype and chart settings, validates them, and maps them to and from
 * DashBoardItemChartDialogData. CopyFromViewData loads the plain fields, fills the list of
 * available item types, re-derives context kind, target entity kind and detailed type, and unpacks
 * the ChartConfiguration XML. CopyToViewData packs those settings back into that XML. Changing the
 * item type starts one cascade that re-resolves the type object, resets the detailed type and
 * extended configuration, and replaces the name with a suggested one. Most setters call Validate,
 * which re-checks every property at once.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Configuration;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Enumeration;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels
{
    /// <summary>
    /// Dialog to create/update a <see cref="DashBoardItemViewModel"/>
    /// </summary>
    [ViewModel(typeof(DashBoardItemChartDialogData))]
    public class DashBoardItemChartDialogModel : ValidatingViewModel
    {
        /// <summary>
        /// Key of the selected item type; the matching DashBoardItemTypeViewModel is looked up by
        /// this name in AvailableDashBoardItemTypes.
        /// </summary>
        private string _dashBoardItemTypeName;

        /// <summary>
        /// Type name of a dashboard item.
        /// </summary>
        public string DashBoardItemTypeName
        {
            get { return _dashBoardItemTypeName; }
            set
            {
                // Only a real change starts the cascade, so assigning the current name again
                // leaves the name, detailed type and extended configuration untouched.
                if (_dashBoardItemTypeName != value)
                {
                    _ = _dashBoardItemTypeName;
                    _dashBoardItemTypeName = value;
                    // The cascade runs before the notifications, so listeners of DashBoardItemType
                    // and DashBoardItemDetailedType already see the values derived for the new
                    // name.
                    OnDashboardItemTypeChanged();
                    FirePropertyChanged("DashBoardItemType");
                    FirePropertyChanged("DashBoardItemDetailedType");
                    Validate();
                    FirePropertyChanged("DashBoardItemTypeName");
                }
            }
        }

        /// <summary>
        /// Cached type object for the current name; OnDashboardItemTypeChanged writes this field
        /// directly instead of going through the setter, which keeps the setter and the name setter
        /// from calling each other again.
        /// </summary>
        private DashBoardItemTypeViewModel _dashBoardItemType;

        public DashBoardItemTypeViewModel DashBoardItemType
        {
            get
            {
                return _dashBoardItemType;
            }
            set
            {
                // Compares by reference, so a different object that carries the same name still
                // counts as a change.
                if (!ReferenceEquals(_dashBoardItemType, value))
                {
                    _dashBoardItemType = value;
                    // Setting the name runs OnDashboardItemTypeChanged, which looks the same
                    // object up again by name in AvailableDashBoardItemTypes. A null value clears
                    // the name.
                    DashBoardItemTypeName = value?.Name;
                    FirePropertyChanged(nameof(DashBoardItemType));
                }
            }
        }

        /// <summary>
        /// Re-derives everything that depends on the item type, in order: the type object, the
        /// target context entity kind, the context kind, the detailed type (which needs the type
        /// object) and the extended configuration flags. An Element-context chart cannot keep a
        /// project as its context element, so that element is cleared. The name is then always
        /// replaced by a suggestion, unless the model is refreshing. A warning is added to the
        /// output when the context element does not suit the new chart type but a context element
        /// name is set.
        /// </summary>
        private void OnDashboardItemTypeChanged()
        {
            // Yields null when no available type has this name, for example when the list is empty
            // or the name is null.
            _dashBoardItemType = AvailableDashBoardItemTypes.FirstOrDefault(type => type.Name == _dashBoardItemTypeName);
            // With a null name this call also picks a default type, which sets
            // DashBoardItemTypeName and re-enters this method once for that default.
            TargetContextElementEntityTypeId = GetTargetContextElementEntityTypeId(DashBoardItemTypeName);
            UpdateContextKind();
            UpdateDetailedType();
            UpdateExtendedConfiguration();
            if (ContextKind == DashBoardItemContextKind.Element && ContextElementId != null && ContextElementId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Project")
            {
                SetContextElement(null, null);
            }

            UpdateSuggestedName(alwaysOverrideSuggestedName: true);

            if (!DashboardTypeService.IsEntityIdValidForCharts(ContextElementId, DashBoardItemTypeName) && !string.IsNullOrEmpty(ContextElementName))
            {
                OutputProvider.Instance.AddMessage(Ixtevo.RiaFramework.RiaServiceInterface.MessageType.Warning, "DashBoardService_Exception_ContextElementDefault");
            }
        }

        /// <summary>
        /// Only the StereoTypePerStateChartItem type name gives an Element context; every other
        /// name, null included, gives Project. The ContextKind setter still forces Project while
        /// IsInOrganization is true.
        /// </summary>
        private void UpdateContextKind()
        {
            ContextKind = DashBoardItemTypeName ==
                              "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardItems.StereoTypePerStateChartItem"
                              ? DashBoardItemContextKind.Element
                              : DashBoardItemContextKind.Project;
        }

        /// <summary>
        /// Keeps Name in step with the suggested name without overwriting text the user typed. An
        /// empty name is always filled with a suggestion. A name that equals the current suggestion
        /// is marked as suggested. Outside a refresh, a name marked as suggested (or any name when
        /// alwaysOverrideSuggestedName is true) is regenerated. Example: the user typed "My chart",
        /// so WasNameSuggested is false and IsNameSuggested is false; a detailed type change keeps
        /// "My chart", but an item type change passes true and replaces it.
        /// </summary>
        private void UpdateSuggestedName(bool alwaysOverrideSuggestedName = false)
        {
            if (string.IsNullOrEmpty(Name))
            {
                Name = GetSuggestedName();
                // Must come after the Name assignment, because the Name setter resets
                // WasNameSuggested to false.
                WasNameSuggested = true;
            }
            else if (!WasNameSuggested && IsNameSuggested)
            {
                WasNameSuggested = true;
            }

            // During a refresh only the empty-name case above applies; a non-empty name is not
            // regenerated.
            if (IsRefreshing)
            {
                return;
            }
            else if (WasNameSuggested || alwaysOverrideSuggestedName)
            {
                Name = GetSuggestedName();
                WasNameSuggested = true;
            }
            else if (IsNameSuggested)
            {
                WasNameSuggested = true;
            }
        }

        /// <summary>
        /// Keeps DashBoardItemDetailedType inside the selected type's AvailableDetailedTypes.
        /// Example: the type offers {A, B} with default B and the current value is C; C is reset to
        /// Undefined and then replaced by B. With no type or an empty list the value becomes
        /// Undefined. A default that is not in the list leaves Undefined.
        /// </summary>
        private void UpdateDetailedType()
        {
            if (DashBoardItemType == null || !DashBoardItemType.AvailableDetailedTypes.Any())
            {
                DashBoardItemDetailedType = DashBoardItemDetailedType.Undefined;
                return;
            }
            
            if (!DashBoardItemType.AvailableDetailedTypes.Contains(DashBoardItemDetailedType))
            {
                DashBoardItemDetailedType = DashBoardItemDetailedType.Undefined;
            }

            if (DashBoardItemDetailedType == DashBoardItemDetailedType.Undefined && DashBoardItemType.AvailableDetailedTypes.Contains(DashBoardItemType.DefaultDetailedType))
            {
                DashBoardItemDetailedType = DashBoardItemType.DefaultDetailedType;
            }
        }

        /// <summary>
        /// Any previously entered extended configuration belongs to the old type or context, so it
        /// is dropped before the flag is taken from the new type.
        /// </summary>
        private void UpdateExtendedConfiguration()
        {
            // Both setters validate, so ValidateExtendedConfigurationDisplayText may report a
            // missing configuration as soon as HasExtendedConfiguration becomes true.
            ExtendedConfigurationDisplayText = null;
            ExtendedConfiguration = null;

            if (DashBoardItemType == null)
            {
                HasExtendedConfiguration = false;
                return;
            }
            
            HasExtendedConfiguration = DashBoardItemType.HasExtendedConfiguration;
        }

        /// <summary>
        /// True when the current name equals what would be suggested now; this compares against the
        /// suggestion built from the current type, detailed type and context names, not against the
        /// one in effect when the name was set.
        /// </summary>
        private bool IsNameSuggested => Name == GetSuggestedName();

        private string GetSuggestedName()
        {
            return GetSuggestedName(DashBoardItemDetailedType);
        }

        /// <summary>
        /// Builds a suggestion for any detailed type from the current item type name, context
        /// element name and context stereotype name; the parameterless overload passes the selected
        /// detailed type.
        /// </summary>
        public string GetSuggestedName(DashBoardItemDetailedType detailedType)
        {
            return DashboardTypeService.GetSuggestedNameForChart(
                                    DashBoardItemTypeName,
                                    detailedType,
                                    ContextElementName,
                                    ContextStereoTypeName);
        }

        /// <summary>
        /// True while Name holds a generated suggestion, so UpdateSuggestedName may overwrite it.
        /// Every Name assignment clears it, and the code that assigns a suggestion sets it again
        /// afterwards.
        /// </summary>
        private bool WasNameSuggested { get; set; }

        private string _name;

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _ = _name;
                    _name = value;
                    // Any assignment, including one made by UpdateSuggestedName, counts as a user
                    // edit until the caller sets WasNameSuggested back to true.
                    WasNameSuggested = false;
                    Validate();
                    FirePropertyChanged("Name");
                }
            }
        }

        private string _contextElementName;

        public string ContextElementName
        {
            get { return _contextElementName; }
            // Only code in the same assembly can set this, mainly SetContextElement. It does not
            // validate, because no rule reads this value directly.
            internal set
            {
                if (_contextElementName != value)
                {
                    _contextElementName = value;
                    FirePropertyChanged("ContextElementName");
                }
            }
        }

        private EntityId _contextElementId;

        /// <summary>
        /// The id is always stored and validated, even when equal. A notification is raised when it
        /// goes from null to a value, or when EqualsIgnoreVersion reports the old and new ids as
        /// different.
        /// </summary>
        public EntityId ContextElementId
        {
            get { return _contextElementId; }
            set
            {
                var previousValue = _contextElementId;
                _contextElementId = value;
                Validate();
                if (previousValue == null && _contextElementId != null || (previousValue != null && !previousValue.EqualsIgnoreVersion(_contextElementId)))
                {
                    FirePropertyChanged("ContextElementId");
                }
            }
        }

        /// <summary>
        /// Maps an item type name to the kind of entity its context element must have; unlisted
        /// names give Activity. A null name first selects a default type (EarnedValueChartItem when
        /// it is available, otherwise the first available type) through the DashBoardItemType
        /// setter, and then maps the name that setter produced. With an empty list the type stays
        /// unset, the name stays null, and the result is Activity.
        /// </summary>
        public TargetContextElementEntityTypeKind GetTargetContextElementEntityTypeId(string itemTypeName)
        {
            if (itemTypeName == null)
            {
                if (AvailableDashBoardItemTypes.Any(type => type.Name == "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.EarnedValueChartItem"))
                {
                    DashBoardItemType = AvailableDashBoardItemTypes.FirstOrDefault(kpi => kpi.Name == "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.EarnedValueChartItem");
                }
                else
                {
                    DashBoardItemType = AvailableDashBoardItemTypes.FirstOrDefault();
                }
                itemTypeName = DashBoardItemTypeName;
            }

            if (itemTypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.ProjectResourceWorkloadChartItem")
            {
                return TargetContextElementEntityTypeKind.Project;
            }
            
            if (itemTypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.DashboardItems.OrganizationPerformanceChartItem")
            {
                return TargetContextElementEntityTypeKind.Organization;
            }
            
            if (itemTypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.WorkloadPerStateChartItem")
            {
                return TargetContextElementEntityTypeKind.ActivityOrPackage;
            }

            if (itemTypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.CumulativeFlowDiagramChartItem")
            {
                return TargetContextElementEntityTypeKind.CumulativeFlowDiagram;
            }

            if (itemTypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardItems.StereoTypePerStateChartItem")
            {
                return TargetContextElementEntityTypeKind.ElementOrActivity;
            }

            if (itemTypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardItems.CalculatedPropertyChartItem")
            {
                return TargetContextElementEntityTypeKind.ElementOrActivity;
            }

            return TargetContextElementEntityTypeKind.Activity;
        }
    
        /// <summary>
        /// Backing list of the selectable item types; it also holds child view models, filled from
        /// view data or through the Create/Remove methods and AddChild.
        /// </summary>
        private readonly ViewModelCollection<DashBoardItemTypeViewModel> _availableDashBoardItemTypes =
            new ViewModelCollection<DashBoardItemTypeViewModel>();

        /// <summary>
        /// The read-only wrapper is created once over the backing list, so bindings to
        /// AvailableDashBoardItemTypes see later additions and removals.
        /// </summary>
        public DashBoardItemChartDialogModel()
        {
            AvailableDashBoardItemTypes = new System.Collections.ObjectModel.ReadOnlyObservableCollection<DashBoardItemTypeViewModel>(_availableDashBoardItemTypes);
            // Being inside an organization makes the IsInOrganization setter force the context
            // kind to Project from now on.
            IsInOrganization = WorkspaceService.GetActiveOrganization() != null;
            IsInPortfolio = WorkspaceService.CurrentContextIsPortfolio();
        }

        private bool _isInPortfolio;
        public bool IsInPortfolio
        {
            get { return _isInPortfolio; }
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
        /// Re-runs every per-property check on each call, so an error raised by one property (for
        /// example the stereotype check, which depends on the item type name) is refreshed whenever
        /// any property changes. Only the Name, ContextElementId, ContextStereoTypeName,
        /// ContextStereoTypeId and ExtendedConfigurationDisplayText checks can produce an error;
        /// the others always clear theirs.
        /// </summary>
        protected override void Validate()
        {
            ValidateDashBoardItemTypeName();
            ValidateName();
            ValidateContextElementName();
            ValidateContextElementId();
            ValidateTargetContextElementEntityTypeId();
            ValidateShowChartLabels();
            ValidateIsInOrganization();
            ValidateProjectName();
            ValidatePosition();
            ValidateIsInPattern();
            ValidateOwningPatternId();
            ValidateOwningPatternHierarchicalId();
            ValidateChartConfiguration();
            ValidateChartUnit();
            ValidateIncludeHierarchy();
            ValidateContextStereoTypeName();
            ValidateContextStereoTypeId();
            ValidateContextKind();
            ValidateIsReadOnly();
            ValidateContextStereoTypeHierarchy();
            ValidateWasNameSuggested();
            ValidateGroupId();
            ValidateDashBoardItemDetailedType();
            ValidateAvailableDashBoardItemTypes();
            ValidateDashBoardItemType();
            ValidateIsInPortfolio();
            ValidateHasExtendedConfiguration();
            ValidateExtendedConfigurationDisplayText();
            ValidateExtendedConfiguration();
            ValidateSprintDuration();
        }

        private void ValidateDashBoardItemTypeName()
        {
            string error = null;
            SetValidationError(nameof(DashBoardItemTypeName), error);
        }

        private void ValidateName()
        {
            string error = null;
            // Both null and empty names are errors. The type cascade normally fills an empty name
            // with a suggestion, so this mostly shows after the user clears the field.
            if (string.IsNullOrEmpty(_name))
            {
                error = LocalizationService.Localize("DashBoardDialog_Error_NoName");
            }
            SetValidationError(nameof(Name), error);
        }

        private void ValidateContextElementName()
        {
            string error = null;
            SetValidationError(nameof(ContextElementName), error);
        }

        /// <summary>
        /// Only non-Element contexts are checked: a set context element must then be accepted by
        /// DashboardTypeService for the current chart type. A null id is never an error.
        /// </summary>
        private void ValidateContextElementId()
        {
            string error = null;
            if (ContextKind != DashBoardItemContextKind.Element && ContextElementId != null && !DashboardTypeService.IsEntityIdValidForCharts(ContextElementId, DashBoardItemTypeName))
            {
                error = LocalizationService.Localize("DashBoardDialog_Error_FalseContextElement");
            }

            SetValidationError(nameof(ContextElementId), error);
        }

        private TargetContextElementEntityTypeKind _targetContextElementEntityTypeId;
        public TargetContextElementEntityTypeKind TargetContextElementEntityTypeId
        {
            get { return _targetContextElementEntityTypeId; }
            set
            {
                // Equals on the enum value skips validation and notification when the kind is
                // unchanged.
                if (_targetContextElementEntityTypeId.Equals(value))
                {
                    return;
                }

                _targetContextElementEntityTypeId = value;
                Validate();
                FirePropertyChanged("TargetContextElementEntityTypeId");
            }
        }

        private void ValidateTargetContextElementEntityTypeId()
        {
            string error = null;
            SetValidationError(nameof(TargetContextElementEntityTypeId), error);
        }

        private bool _isInOrganization;
        public bool IsInOrganization
        {
            get { return _isInOrganization; }
            set
            {
                if (_isInOrganization != value)
                {
                    _isInOrganization = value;
                    // Entering an organization forces a Project context. Later ContextKind
                    // assignments are also overridden by that setter while this flag is true.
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
        /// Order matters here. The type name is set first and starts the type cascade (suggested
        /// name, target kind, context kind), but that lookup still runs against the list held
        /// before this copy. Name and the other plain fields then overwrite what the cascade
        /// produced. Once the available types are copied, the type object is resolved again. The
        /// chart configuration XML, when present, takes precedence over the separately copied unit,
        /// hierarchy, stereotype, context kind, detailed type and sprint duration.
        /// </summary>
        protected override void CopyFromViewData(ViewData viewData)
        {
            DashBoardItemChartDialogData data = (DashBoardItemChartDialogData)viewData;
            DashBoardItemTypeName = data.DashBoardItemTypeName;
            // Overwrites the suggestion made by the type cascade and clears WasNameSuggested;
            // UpdateSuggestedName at the end decides whether the loaded name still counts as
            // suggested.
            Name = data.Name;
            ContextElementName = data.ContextElementName;
            ContextElementId = data.ContextElementId;
            ShowChartLabels = data.ShowChartLabels;
            ProjectName = data.ProjectName;
            Position = data.Position;
            IsInPattern = data.IsInPattern;
            OwningPatternId = data.OwningPatternId;
            OwningPatternHierarchicalId = data.OwningPatternHierarchicalId;
            ChartConfiguration = data.ChartConfiguration;
            ChartUnit = data.ChartUnit;
            IncludeHierarchy = data.IncludeHierarchy;
            ContextStereoTypeName = data.ContextStereoTypeName;
            ContextStereoTypeId = data.ContextStereoTypeId;
            // Overridden right after by UpdateContextKind, and again by the chart configuration
            // when one exists.
            ContextKind = data.ContextKind;
            ContextStereoTypeHierarchy = data.ContextStereoTypeHierarchy;
            GroupId = data.GroupId;
            DashBoardItemDetailedType = data.DashBoardItemDetailedType;
            HasExtendedConfiguration = data.HasExtendedConfiguration;
            ExtendedConfigurationDisplayText = data.ExtendedConfigurationDisplayText;
            ExtendedConfiguration = data.ExtendedConfiguration;
            SprintDuration = data.SprintDuration;

            _availableDashBoardItemTypes.CopyFromViewDataCollection<DashBoardItemTypeViewData>(this, data.AvailableDashBoardItemTypes);
            
            // Re-resolves the type against the freshly copied list; if this yields a new object,
            // its name is equal, so the name setter sees no change and the cascade does not run
            // again.
            DashBoardItemType =
               AvailableDashBoardItemTypes.FirstOrDefault(type => type.Name == DashBoardItemTypeName);

            UpdateContextKind();

            // A Version of 0 gets chart labels switched on, whatever the view data said.
            if (Version == 0)
            {
                ShowChartLabels = true;
            }

            TargetContextElementEntityTypeId = GetTargetContextElementEntityTypeId(DashBoardItemTypeName);

            // Workload is the default; only an explicit "Count" in the configuration XML selects
            // Count, and any other or missing unit stays Workload.
            ChartUnit = WorkloadOrCountContextKind.Workload;
            if (!string.IsNullOrEmpty(ChartConfiguration))
            {
                var chartInfo = Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Configuration.ChartConfiguration.FromXml(ChartConfiguration);

                if (!string.IsNullOrEmpty(chartInfo.ChartUnit) && string.Equals(chartInfo.ChartUnit, "Count"))
                {
                    ChartUnit = WorkloadOrCountContextKind.Count;
                }

                IncludeHierarchy = chartInfo.IncludeElementHierarchy;

                var stereoTypeInfo = chartInfo.InitContextStereoTypeInfo();
                ContextStereoTypeId = stereoTypeInfo.ContextStereoTypeId;
                ContextStereoTypeHierarchy = stereoTypeInfo.ContextStereoTypeHierarchy;
                ContextStereoTypeName = stereoTypeInfo.ContextStereoTypeName;

                ContextKind = chartInfo.ContextKind;
                DashBoardItemDetailedType = chartInfo.DetailedType;
                SprintDuration = chartInfo.SprintDuration;
            }

            // Runs after the XML is read, so a detailed type from the configuration that the
            // selected type does not offer is reset to Undefined or to the type's default.
            UpdateDetailedType();

            // An Element-context chart may not keep a project as context element; clearing it also
            // clears ContextElementName.
            if (ContextKind == DashBoardItemContextKind.Element && ContextElementId != null && ContextElementId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Project")
            {
                SetContextElement(null, null);
            }

            // Restored here because SetContextElement and the type cascade above clear the
            // extended configuration through UpdateExtendedConfiguration.
            ExtendedConfiguration = data.ExtendedConfiguration;
            ExtendedConfigurationDisplayText = data.ExtendedConfigurationDisplayText;

            // Passing false keeps a loaded name the user chose; it is only regenerated when it is
            // empty or matches the current suggestion.
            UpdateSuggestedName(false);
        }

        /// <summary>
        /// Writes the plain fields back and rebuilds the ChartConfiguration XML: an existing XML is
        /// parsed so that values this model does not manage are kept, then the unit, extended
        /// configuration, hierarchy flag, stereotype, context kind, detailed type and sprint
        /// duration are written over it. ContextElementName and the stereotype name are not written
        /// to the view data.
        /// </summary>
        protected override void CopyToViewData(ViewData viewData)
        {
            DashBoardItemChartDialogData data = (DashBoardItemChartDialogData)viewData;
            data.DashBoardItemTypeName = DashBoardItemTypeName;
            data.Name = Name;
            data.ContextElementId = ContextElementId;
            data.ShowChartLabels = ShowChartLabels;
            data.ProjectName = ProjectName;
            data.Position = Position;
            // Replaced at the end of the method by the rebuilt XML.
            data.ChartConfiguration = ChartConfiguration;
            data.GroupId = GroupId;
            data.AvailableDashBoardItemTypes = _availableDashBoardItemTypes.GetViewDataCollection<DashBoardItemTypeViewData>();

            // An Element-context stereotype-per-state chart is saved against the active project:
            // the hierarchy is included and the project's id replaces the chosen context element
            // in the view data. The model's own ContextElementId is left as it is. Without an
            // active project an ArgumentNullException is thrown.
            if (ContextKind == DashBoardItemContextKind.Element && _dashBoardItemTypeName ==  "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardItems.StereoTypePerStateChartItem")
            {
                // Set on the model before chartInfo is filled, so the XML written below carries
                // true.
                IncludeHierarchy = true;
                var project = WorkspaceService.GetActiveProject();
                if (project == null)
                {
                    throw new ArgumentNullException("project", "The current project could not be found.");
                }

                data.ContextElementId = project.EntityId;
            }

            var chartInfo = !(string.IsNullOrEmpty(ChartConfiguration))
                                ? Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Configuration.ChartConfiguration.FromXml(ChartConfiguration)
                                : new ChartConfiguration();

            // Any unit value other than these two leaves whatever unit the parsed XML already
            // held.
            switch (ChartUnit)
            {
                case WorkloadOrCountContextKind.Workload:
                    {
                        chartInfo.ChartUnit = "Workload";
                        break;
                    }
                case WorkloadOrCountContextKind.Count:
                    {
                        chartInfo.ChartUnit = "Count";
                        break;
                    }
            }

            chartInfo.ExtendedConfiguration = ExtendedConfiguration;
            chartInfo.IncludeElementHierarchy = IncludeHierarchy;
            // Only the id part of the stereotype entity id is stored; a null id writes null.
            chartInfo.ContextStereoTypeId = ContextStereoTypeId != null ? ContextStereoTypeId.Id : null;
            chartInfo.ContextStereoTypeHierarchy = ContextStereoTypeHierarchy;
            chartInfo.ContextKind = ContextKind;
            chartInfo.DetailedType = DashBoardItemDetailedType;
            chartInfo.SprintDuration = SprintDuration;

            data.ChartConfiguration = chartInfo.ToXml();
        }

        /// <summary>
        /// Yields each non-null id among the item's own id, context element, owning pattern and
        /// context stereotype, in that order, skipping the null ones.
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
            if (ContextStereoTypeId != null)
            {
                yield return ContextStereoTypeId;
            }
        }

        /// <summary>
        /// Sets the name before the id, so the suggestion computed below already uses the new
        /// element name. The id setter validates against it. Clearing the extended configuration
        /// makes the user enter it again for the new element.
        /// </summary>
        internal void SetContextElement(EntityId contextElementId, string contextElementName)
        {
            // Passing null for both clears the context element, as the type cascade and
            // CopyFromViewData do for project elements.
            ContextElementName = contextElementName;
            ContextElementId = contextElementId;
            UpdateSuggestedName(false);
            UpdateExtendedConfiguration();
        }

        private bool _showChartLabels;
        public bool ShowChartLabels
        {
            get { return _showChartLabels; }
            set
            {
                if (_showChartLabels != value)
                {
                    _ = _showChartLabels;
                    _showChartLabels = value;
                    Validate();
                    FirePropertyChanged("ShowChartLabels");
                }
            }
        }

        private void ValidateShowChartLabels()
        {
            string error = null;
            SetValidationError(nameof(ShowChartLabels), error);
        }

        private void ValidateIsInOrganization()
        {
            string error = null;
            SetValidationError(nameof(IsInOrganization), error);
        }

        private string _projectName;
        public string ProjectName
        {
            get { return _projectName; }
            set
            {
                if (_projectName != value)
                {
                    _ = _projectName;
                    _projectName = value;
                    Validate();
                    FirePropertyChanged("ProjectName");
                }
            }
        }

        private void ValidateProjectName()
        {
            string error = null;
            SetValidationError(nameof(ProjectName), error);
        }

        private long _position;
        public long Position
        {
            get { return _position; }
            set
            {
                if (_position != value)
                {
                    _ = _position;
                    _position = value;
                    Validate();
                    FirePropertyChanged("Position");
                }
            }
        }

        private void ValidatePosition()
        {
            string error = null;
            SetValidationError(nameof(Position), error);
        }

        private bool _isInPattern;
        public bool IsInPattern
        {
            get { return _isInPattern; }
            set
            {
                if (_isInPattern != value)
                {
                    _ = _isInPattern;
                    _isInPattern = value;
                    Validate();
                    FirePropertyChanged("IsInPattern");
                }
            }
        }

        private void ValidateIsInPattern()
        {
            string error = null;
            SetValidationError(nameof(IsInPattern), error);
        }

        private EntityId _owningPatternId;
        public EntityId OwningPatternId
        {
            get { return _owningPatternId; }
            set
            {
                var previousValue = _owningPatternId;
                _owningPatternId = value;
                Validate();
                // Same rule as ContextElementId: the value is always stored and validated, and a
                // notification is only raised for a real change as judged by EqualsIgnoreVersion.
                if (previousValue == null && _owningPatternId != null || (previousValue != null && !previousValue.EqualsIgnoreVersion(_owningPatternId)))
                {
                    FirePropertyChanged("OwningPatternId");
                }
            }
        }

        private string _owningPatternHierarchicalId;
        public string OwningPatternHierarchicalId
        {
            get { return _owningPatternHierarchicalId; }
            set
            {
                if (_owningPatternHierarchicalId != value)
                {
                    _ = _owningPatternHierarchicalId;
                    _owningPatternHierarchicalId = value;
                    Validate();
                    FirePropertyChanged("OwningPatternHierarchicalId");
                }
            }
        }

        private void ValidateOwningPatternId()
        {
            string error = null;
            SetValidationError(nameof(OwningPatternId), error);
        }

        private void ValidateOwningPatternHierarchicalId()
        {
            string error = null;
            SetValidationError(nameof(OwningPatternHierarchicalId), error);
        }

        private string _chartConfiguration;
        public string ChartConfiguration
        {
            get { return _chartConfiguration; }
            set
            {
                if (_chartConfiguration != value)
                {
                    _ = _chartConfiguration;
                    _chartConfiguration = value;
                    Validate();
                    FirePropertyChanged("ChartConfiguration");
                }
            }
        }

        private void ValidateChartConfiguration()
        {
            string error = null;
            SetValidationError(nameof(ChartConfiguration), error);
        }

        private WorkloadOrCountContextKind _chartUnit;
        public WorkloadOrCountContextKind ChartUnit
        {
            get { return _chartUnit; }
            set
            {
                if (_chartUnit != value)
                {
                    _ = _chartUnit;
                    _chartUnit = value;
                    Validate();
                    FirePropertyChanged("ChartUnit");
                }
            }
        }

        private void ValidateChartUnit()
        {
            string error = null;
            SetValidationError(nameof(ChartUnit), error);
        }

        private bool _includeHierarchy;
        public bool IncludeHierarchy
        {
            get { return _includeHierarchy; }
            set
            {
                if (_includeHierarchy != value)
                {
                    _ = _includeHierarchy;
                    _includeHierarchy = value;
                    Validate();
                    FirePropertyChanged("IncludeHierarchy");
                }
            }
        }

        private void ValidateIncludeHierarchy()
        {
            string error = null;
            SetValidationError(nameof(IncludeHierarchy), error);
        }

        private string _contextStereoTypeName;
        public string ContextStereoTypeName
        {
            get { return _contextStereoTypeName; }
            set
            {
                if (_contextStereoTypeName != value)
                {
                    _ = _contextStereoTypeName;
                    _contextStereoTypeName = value;
                    // The suggested name includes the stereotype name, so a suggested name is
                    // refreshed before validation.
                    UpdateSuggestedName(false);
                    Validate();
                    FirePropertyChanged("ContextStereoTypeName");
                }
            }
        }

        private EntityId _contextStereoTypeId;
        public EntityId ContextStereoTypeId
        {
            get { return _contextStereoTypeId; }
            set
            {
                var previousValue = _contextStereoTypeId;
                _contextStereoTypeId = value;
                Validate();
                // Stored and validated every time; notified only when null becomes a value or
                // EqualsIgnoreVersion reports a difference.
                if (previousValue == null && _contextStereoTypeId != null || (previousValue != null && !previousValue.EqualsIgnoreVersion(_contextStereoTypeId)))
                {
                    FirePropertyChanged("ContextStereoTypeId");
                }
            }
        }

        /// <summary>
        /// Only the StereoTypePerStateChartItem type requires a stereotype; the same message is set
        /// on both the name and the id properties.
        /// </summary>
        private void ValidateContextStereoTypeName()
        {
            string error = null;
            if (string.IsNullOrEmpty(ContextStereoTypeName) && DashBoardItemTypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardItems.StereoTypePerStateChartItem")
            {
                error = LocalizationService.Localize("DashBoardDialog_Error_NoContextStereoType");
            }
            SetValidationError(nameof(ContextStereoTypeName), error);
        }

        private void ValidateContextStereoTypeId()
        {
            string error = null;
            if (ContextStereoTypeId == null && DashBoardItemTypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardItems.StereoTypePerStateChartItem")
            {
                error = LocalizationService.Localize("DashBoardDialog_Error_NoContextStereoType");
            }

            SetValidationError(nameof(ContextStereoTypeId), error);
        }

        private DashBoardItemContextKind _contextKind;

        public DashBoardItemContextKind ContextKind
        {
            get { return _contextKind; }
            set
            {
                // The change test uses the incoming value, so assigning Element while
                // IsInOrganization is true still stores Project and raises a notification even if
                // Project was already set.
                if (_contextKind != value)
                {
                    _ = _contextKind;
                    _contextKind = value;
                    if (IsInOrganization)
                    {
                        _contextKind = DashBoardItemContextKind.Project;
                    }

                    Validate();
                    FirePropertyChanged("ContextKind");
                }
            }
        }

        private void ValidateContextKind()
        {
            string error = null;
            SetValidationError(nameof(ContextKind), error);
        }

        /// <summary>
        /// Lists every value of DashBoardItemContextKind in declaration order, for example as
        /// choices for a selector.
        /// </summary>
        public System.Collections.Generic.IEnumerable<DashBoardItemContextKind> ContextKinds
        {
            get
            {
                return Enum.GetValues(typeof(DashBoardItemContextKind)).Cast<DashBoardItemContextKind>();
            }
        }

        private bool _isReadOnly;

        public bool IsReadOnly
        {
            get { return _isReadOnly; }
            // Unlike most setters, this one does not call Validate.
            set
            {
                if (_isReadOnly != value)
                {
                    _isReadOnly = value;
                    FirePropertyChanged("IsReadOnly");
                }
            }
        }

        private void ValidateIsReadOnly()
        {
            string error = null;
            SetValidationError(nameof(IsReadOnly), error);
        }

        private string _contextStereoTypeHierarchy;
        public string ContextStereoTypeHierarchy
        {
            get { return _contextStereoTypeHierarchy; }
            set
            {
                if (_contextStereoTypeHierarchy != value)
                {
                    _ = _contextStereoTypeHierarchy;
                    _contextStereoTypeHierarchy = value;
                    Validate();
                    FirePropertyChanged("ContextStereoTypeHierarchy");
                }
            }
        }

        private void ValidateContextStereoTypeHierarchy()
        {
            string error = null;
            SetValidationError(nameof(ContextStereoTypeHierarchy), error);
        }

        private void ValidateWasNameSuggested()
        {
            string error = null;
            SetValidationError(nameof(WasNameSuggested), error);
        }

        private string _groupId;
        public string GroupId
        {
            get { return _groupId; }
            set
            {
                if (_groupId != value)
                {
                    _ = _groupId;
                    _groupId = value;
                    Validate();
                    FirePropertyChanged("GroupId");
                }
            }
        }

        private void ValidateGroupId()
        {
            string error = null;
            SetValidationError(nameof(GroupId), error);
        }

        private DashBoardItemDetailedType _dashBoardItemDetailedType;
        public DashBoardItemDetailedType DashBoardItemDetailedType
        {
            get { return _dashBoardItemDetailedType; }
            set
            {
                if (_dashBoardItemDetailedType != value)
                {
                    _ = _dashBoardItemDetailedType;
                    _dashBoardItemDetailedType = value;
                    // The suggested name depends on the detailed type, so a name still marked as
                    // suggested follows the new detailed type.
                    UpdateSuggestedName(false);
                    Validate();
                    FirePropertyChanged("DashBoardItemDetailedType");
                }
            }
        }

        /// <summary>
        /// Read-only view over the backing list, created in the constructor; entries change only
        /// through the backing list.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyObservableCollection<DashBoardItemTypeViewModel> AvailableDashBoardItemTypes { get; private set; }

        /// <summary>
        /// With localInitialization the type is created and initialised here against this model's
        /// EntityId. Otherwise ViewModelService creates it. Either way it is added to the list with
        /// this model as owner and returned.
        /// </summary>
        public DashBoardItemTypeViewModel CreateItemInAvailableDashBoardItemTypes(bool localInitialization)
        {
            DashBoardItemTypeViewModel result;
            if (localInitialization)
            {
                result = new DashBoardItemTypeViewModel();
                result.InitNew(EntityId, this);
            }
            else
            {
                result = ViewModelService.InitViewModel<DashBoardItemTypeViewModel>(this);
            }
            _availableDashBoardItemTypes.Add(this, result);
            return result;
        }

        public void RemoveItemFromAvailableDashBoardItemTypes(DashBoardItemTypeViewModel item)
        {
            _availableDashBoardItemTypes.Remove(item);
        }

        private void ValidateDashBoardItemDetailedType()
        {
            string error = null;
            SetValidationError(nameof(DashBoardItemDetailedType), error);
        }

        private void ValidateAvailableDashBoardItemTypes()
        {
            string error = null;
            SetValidationError(nameof(AvailableDashBoardItemTypes), error);
        }

        /// <summary>
        /// Appends the available item types to the base children, so operations over the child tree
        /// also reach them.
        /// </summary>
        protected override System.Collections.Generic.List<ViewModel> GetChildren()
        {
            var children = base.GetChildren();
            children.AddRange(_availableDashBoardItemTypes);
            return children;
        }

        private void ValidateDashBoardItemType()
        {
            string error = null;
            SetValidationError(nameof(DashBoardItemType), error);
        }

        /// <summary>
        /// Children for AvailableDashBoardItemTypes go into the backing list; other property names
        /// go to the base. In both cases this model becomes the child's parent.
        /// </summary>
        protected override void AddChild(ViewModel childViewModel, string propertyName)
        {
            if (propertyName == "AvailableDashBoardItemTypes")
            {
                _availableDashBoardItemTypes.Add((DashBoardItemTypeViewModel)childViewModel);
            }
            else
            {
                base.AddChild(childViewModel, propertyName);
            }

            childViewModel.SetParentViewModel(this);
        }

        private void ValidateIsInPortfolio()
        {
            string error = null;
            SetValidationError(nameof(IsInPortfolio), error);
        }

        private bool _hasExtendedConfiguration;
        public bool HasExtendedConfiguration
        {
            get { return _hasExtendedConfiguration; }
            set
            {
                if (_hasExtendedConfiguration != value)
                {
                    _ = _hasExtendedConfiguration;
                    _hasExtendedConfiguration = value;
                    Validate();
                    FirePropertyChanged("HasExtendedConfiguration");
                }
            }
        }

        private string _extendedConfigurationDisplayText;
        public string ExtendedConfigurationDisplayText
        {
            get { return _extendedConfigurationDisplayText; }
            set
            {
                if (_extendedConfigurationDisplayText != value)
                {
                    _ = _extendedConfigurationDisplayText;
                    _extendedConfigurationDisplayText = value;
                    Validate();
                    FirePropertyChanged("ExtendedConfigurationDisplayText");
                }
            }
        }

        private string _extendedConfiguration;
        public string ExtendedConfiguration
        {
            get { return _extendedConfiguration; }
            set
            {
                if (_extendedConfiguration != value)
                {
                    _ = _extendedConfiguration;
                    _extendedConfiguration = value;
                    Validate();
                    FirePropertyChanged("ExtendedConfiguration");
                }
            }
        }

        private void ValidateHasExtendedConfiguration()
        {
            string error = null;
            SetValidationError(nameof(HasExtendedConfiguration), error);
        }

        private void ValidateExtendedConfigurationDisplayText()
        {
            string error = null;
            // Whitespace-only text counts as missing. The error is attached to the display text
            // property, where the dialog shows the configuration, and not to ExtendedConfiguration
            // itself.
            if (HasExtendedConfiguration && string.IsNullOrWhiteSpace(ExtendedConfiguration))
            {
                // Calls LocalizationManager directly rather than LocalizationService, so the flags
                // chosen here decide what is returned for a missing resource.
                error = Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization.LocalizationManager.Instance.LocalizeString("DashBoardChartDialog_Error_NoExtendedConfiguration", returnPlaceholder: true, returnUntranslatedValue: false, removeUnderscoreFromResource: false);
            }
            SetValidationError(nameof(ExtendedConfigurationDisplayText), error);
        }

        private void ValidateExtendedConfiguration()
        {
            string error = null;
            SetValidationError(nameof(ExtendedConfiguration), error);
        }

        private long? _sprintDuration;
        public long? SprintDuration
        {
            get { return _sprintDuration; }
            set
            {
                // The change test runs before clamping, so a rejected value such as 1 when 2 is
                // already stored still stores 2 and raises a notification.
                if (_sprintDuration != value)
                {
                    _ = _sprintDuration;
                    _sprintDuration = value;
                    // Comparisons with null are false, so null is stored unchanged. Example: 0 or
                    // 1 become 2, while 5 stays 5.
                    if (_sprintDuration < MinimumSprintDuration)
                    {
                        _sprintDuration = MinimumSprintDuration;
                    }
                    else if (_sprintDuration > MaximumSprintDuration)
                    {
                        _sprintDuration = MaximumSprintDuration;
                    }
                    Validate();
                    FirePropertyChanged("SprintDuration");
                }
            }
        }

        /// <summary>
        /// Lower bound used by the SprintDuration setter; it is public so bindings can read it.
        /// </summary>
        public long MinimumSprintDuration => 2;

        public long MaximumSprintDuration => long.MaxValue;

        private void ValidateSprintDuration()
        {
            string error = null;
            SetValidationError(nameof(SprintDuration), error);
        }
    }
}
