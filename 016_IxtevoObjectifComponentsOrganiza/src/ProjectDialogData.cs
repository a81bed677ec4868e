/*
 * Full settings payload for a project dialog. Scalar members hold names, flags, color, fonts,
 * working-day defaults, scheduling and status enums, region, stereotype and source-template
 * details. Nested members carry variation configuration, element state and ICS settings, plus
 * collections of resource requests, remote and local project references, cost categories, hourly
 * rates and budgets. Only members marked DataMember are serialized, so a property added without it
 * stays off the wire.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OrganizationBrowserComponent/OrganizationBrowserViewDatas")]
    public class ProjectDialogData : ViewData
    {
        [DataMember]
        public bool CheckInOfficeDocumentsOnDocumentClose { get; set; }

        [DataMember]
        public string CurrencyUnit { get; set; }

        /// <summary>
        /// Nullable long, so null is distinct from the value 0.
        /// </summary>
        [DataMember]
        public long? CustomColor { get; set; }

        [DataMember]
        public ActivityCalculationMode DefaultActivityCalculationMode { get; set; }

        [DataMember]
        public ActivitySchedulingKind DefaultActivitySchedulingKind { get; set; }

        [DataMember]
        public string DefaultFontName { get; set; }

        [DataMember]
        public double? DefaultFontSize { get; set; }

        /// <summary>
        /// Non-nullable DateTime, so an unset value serializes as DateTime.MinValue.
        /// SourceTemplateRevisionDateTime, by contrast, is nullable.
        /// </summary>
        [DataMember]
        public DateTime DefaultWorkingDayEndTime { get; set; }

        [DataMember]
        public DateTime DefaultWorkingDayStartTime { get; set; }

        /// <summary>
        /// A plain long with no unit stated in this type; it defaults to 0 when unset.
        /// </summary>
        [DataMember]
        public long DefaultWorkingTimePerDay { get; set; }

        [DataMember]
        public bool DeleteProtectionDisabled { get; set; }

        [DataMember]
        public EntityId GeographicalRegionId { get; set; }

        [DataMember]
        public long? GridPagingDefaultSize { get; set; }

        [DataMember]
        public bool? GridPagingIsEnabled { get; set; }

        /// <summary>
        /// Three independent flags, and nothing here prevents more than one from being true at
        /// once.
        /// </summary>
        [DataMember]
        public bool IsPublic { get; set; }

        [DataMember]
        public bool IsTemplate { get; set; }

        [DataMember]
        public bool IsTutorial { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Note { get; set; }

        [DataMember]
        public ParentActivityProgressCalculationKind ParentActivityProgressCalculation { get; set; }

        [DataMember]
        public ProjectStatusKind ProjectStatus { get; set; }

        [DataMember]
        public SchedulingDirection SchedulingDirection { get; set; }

        [DataMember]
        public string ShortName { get; set; }

        [DataMember]
        public string SourceTemplateName { get; set; }

        /// <summary>
        /// Nullable, unlike the working-day times, so an absent revision time is null.
        /// </summary>
        [DataMember]
        public DateTime? SourceTemplateRevisionDateTime { get; set; }

        [DataMember]
        public string SourceTemplateRevisionDescription { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public string TabPositionSettings { get; set; }

        [DataMember]
        public ElementVariationConfigurationViewData ElementVariationConfiguration { get; set; }

        [DataMember]
        public ViewDataCollection<ProjectDialogResourceRequestViewData> ResourceRequests { get; set; }

        /// <summary>
        /// Qualified relative to the enclosing Ixtevo.Objectif.Components namespace, because this
        /// file imports CoreViewDatas but not BackstageViewDatas.
        /// </summary>
        [DataMember]
        public ViewDataCollection<BackstageComponent.BackstageViewDatas.GeographicalRegionViewData> AllAvailableGeographicalRegions { get; set; }

        /// <summary>
        /// Typed as ElementStateViewData, whereas OrganizationDialogData.Element uses
        /// ElementViewData.
        /// </summary>
        [DataMember]
        public ElementStateViewData Element { get; set; }

        /// <summary>
        /// Remote references carry a Guid and a service authentication. Local references in
        /// ProjectReferences carry a server element id instead, and the two lists are kept
        /// separate.
        /// </summary>
        [DataMember]
        public ViewDataCollection<RemoteProjectViewData> RemoteProjectReferences { get; set; }

        [DataMember]
        public ViewDataCollection<ProjectReferenceViewData> ProjectReferences { get; set; }

        [DataMember]
        public ViewDataCollection<CostCategoryViewData> CostCategories { get; set; }

        /// <summary>
        /// Items are typed only as ViewData, the same shape as ResourcePoolDialogData.HourlyRates.
        /// </summary>
        [DataMember]
        public ViewDataCollection<ViewData> HourlyRates { get; set; }

        [DataMember]
        public ViewDataCollection<ProjectBudgetViewData> Budgets { get; set; }

        /// <summary>
        /// A single nested object that stays null when the sender leaves it unset.
        /// </summary>
        [DataMember]
        public IcsFileSettingsViewData IcsFileSettingsView { get; set; }
    }
}
