using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
   /// <summary>
   /// Viewdata to manage dialog for the scheduling dialog.
   /// </summary>
   [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas" )]
   public class RequirementSchedulingDialogData : ViewData
   {
      /// <summary>
      /// ActivityViews.
      /// </summary>
      [DataMember]
      [ViewDataChildViewCollection]
      public ViewDataCollection<RequirementSchedulingDialogActivityViewData> ActivityViews { get; set; }

      /// <summary>
      /// TargetActivitySettingName
      /// </summary>
      [DataMember]
      public string TargetActivitySettingName { get; set; }

      /// <summary>
      /// SelectedTargetActivityId for schedule reuqirement to another Activity.
      /// </summary>
      [DataMember]
      public EntityId SelectedTargetActivityId { get; set; }

      /// <summary>
      /// SelectedTargetBacklogId for moveToBacklog scheduleRequirement to another Requirement Package(Backlog).
      /// </summary>
      [DataMember]
      public EntityId SelectedTargetBacklogId { get; set; }

      /// <summary>
      /// CreateRequirementReferenceInBacklog for integration when moved on a Backlog crate for every required requirement a refersTo Relation in the Requirement Backlog
      /// </summary>
      [DataMember]
      public bool CreateRequirementReferenceInBacklog { get; set; }
   }

   /// <summary>
   /// Viewdata to manage a Activity in the <see cref="RequirementSchedulingDialogData" />.
   /// </summary>
   [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas" )]
   public class RequirementSchedulingDialogActivityViewData : ViewData
   {
      /// <summary>
      /// Name.
      /// </summary>
      [DataMember]
      public string Name { get; set; }

      /// <summary>
      /// Backlogs.
      /// </summary>
      [DataMember]
      [ViewDataChildViewCollection]
      public ViewDataCollection<RequirementSchedulingDialogBacklogViewData> ActivityRealizePackageRships { get; set; }
   }

   /// <summary>
   /// Viewdata to manage a backlog with the requirements that are selected in the Activity.
   /// </summary>
   [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas" )]
   public class RequirementSchedulingDialogBacklogViewData : ViewData
   {
      /// <summary>
      /// Backlog Name.
      /// </summary>
      [DataMember]
      public string PackageName { get; set; }

      /// <summary>
      /// Backlog Id.
      /// </summary>
      [DataMember]
      public EntityId PackageId { get; set; }
   }

   /// <summary>
   /// ViewData to represent an associated  <see cref="ProjectUser"/> to a Requirement.
   /// </summary>
   [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas" )]
   public class AssociatedProjectUserViewData : ViewData
   {
      /// <summary>
      /// Workingtime of associated project user.
      /// </summary>
      [DataMember]
      public Int64 WorkingTime { get; set; }

      /// <summary>
      /// Id of associated requirement.
      /// </summary>
      [DataMember]
      public EntityId RequirementId { get; set; }

      /// <summary>
      /// Id of associated projectUser.
      /// </summary>
      [DataMember]
      public EntityId ProjectUserId { get; set; }

      /// <summary>
      /// Name of associated projectUser.
      /// </summary>
      [DataMember]
      public string DatabaseUserFullName { get; set; }
   }

   /// <summary>
   /// ViewData to represent an associated project user with its working time and additional values.
   /// </summary>
   [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas" )]
   public class RequirementsWithHistoryAssociatedProjectUserViewData : ViewData
   {
      /// <summary>
      /// Workingtime of associated project user.
      /// </summary>
      [DataMember]
      public Int64 WorkingTime { get; set; }

      /// <summary>
      /// Name of associated projectUser.
      /// </summary>
      [DataMember]
      public string DatabaseUserFullName { get; set; }

      /// <summary>
      /// Id of associated projectUser.
      /// </summary>
      [DataMember]
      public EntityId DatabaseUserId { get; set; }

      /// <summary>
      /// Dictionary for additional Attributes and Relations defined at the project <see cref="CalculationColumnInfo" />.
      /// </summary>
      [DataMember]
      public Dictionary<string, object> AdditionalValues { get; set; }

      /// <summary>
      /// Timestamp of the Viewdata.
      /// </summary>
      [DataMember]
      public DateTime TimeStamp { get; set; }
   }

   /// <summary>
   /// ViewData for <see cref="RequirementsBacklogSchedulingViewData" /> line requirement references.
   /// RequirementReferences whould behave like a mirrored requirement with Additional-Changes saved when mirroring.
   /// </summary>
   [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas" )]
   public class RequirementsBacklogRequirementReferenceViewData : ViewData
   {
      /// <summary>
      /// Identifier of requirement.
      /// </summary>
      [DataMember]
      public string Identifier { get; set; }

      /// <summary>
      /// Planned workload of requirement.
      /// </summary>
      [DataMember]
      public long PlannedWorkload { get; set; }

      /// <summary>
      /// Name of requirement.
      /// </summary>
      [DataMember]
      public string Name { get; set; }

      /// <summary>
      /// StereoTypeName of requirement.
      /// </summary>
      [DataMember]
      public string StereoTypeName { get; set; }

      /// <summary>
      /// CurrentStateIcon of requirement.
      /// </summary>
      [DataMember]
      public byte[] CurrentStateIcon { get; set; }

      /// <summary>
      /// CurrentStatePosition of requirement.
      /// </summary>
      [DataMember]
      public long CurrentStatePosition { get; set; }

      /// <summary>
      /// CurrentStateName of requirement.
      /// </summary>
      [DataMember]
      public string CurrentStateName { get; set; }

      /// <summary>
      /// Id of requirement.
      /// </summary>
      [DataMember]
      public EntityId RequirementId { get; set; }

      /// <summary>
      /// StereoTypeId of requirement.
      /// </summary>
      [DataMember]
      public EntityId StereoTypeId { get; set; }

      /// <summary>
      /// CurrentStateId of requirement.
      /// </summary>
      [DataMember]
      public EntityId CurrentStateId { get; set; }

      /// <summary>
      /// StereoTypeHierarchy of requirement.
      /// </summary>
      [DataMember]
      public string StereoTypeHierarchy { get; set; }

      /// <summary>
      /// Dictionary for additional Attributes and Relations defined at the project <see cref="CalculationColumnInfo" />.
      /// </summary>
      [DataMember]
      public Dictionary<string, object> AdditionalValues { get; set; }

      /// <summary>
      /// ViewDataChildViewAttribute for additional databinding columns <see cref="AdditionalValues" />.
      /// </summary>
      [DataMember]
      [LazyViewDataChildViewCollection]
      public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }

      /// <summary>
      /// List of contained requirements.
      /// </summary>
      [DataMember]
      public List<EntityId> ContainedRequirementIds { get; set; }
      /// <summary>
      /// List of requirements which are containing this requirement.
      /// </summary>
      [DataMember]
      public List<EntityId> ContainedInRequirementIds { get; set; }

      /// <summary>
      /// List of requirements which has refinico association.
      /// </summary>
      [DataMember]
      public List<EntityId> BaseRequirementIds { get; set; }

      /// <summary>
      /// List of requirements which are refinico requirements.
      /// </summary>
      [DataMember]
      public List<EntityId> DerivedRequirementIds { get; set; }

      /// <summary>
      /// List of requirements which are dependent on this requirement.
      /// </summary>
      [DataMember]
      public List<EntityId> DependsOnRequirementIds { get; set; }

      /// <summary>
      /// List of requirements which this requirement depends on.
      /// </summary>
      [DataMember]
      public List<EntityId> DependentRequirementIds { get; set; }

      /// <summary>
      /// List of usecases which this requirement and its derived requirements are modeled in. <see cref="UseCase" />.
      /// </summary>
      [DataMember]
      public List<EntityId> BaseUseCaseIds { get; set; }

      /// <summary>
      /// Associated projectuser of requirement.
      /// </summary>
      [DataMember]
      public string AssociatedProjectUsers { get; set; }

      /// <summary>
      /// RelativeRank of requirement.
      /// </summary>
      [DataMember]
      public long RelativeRank { get; set; }

      /// <summary>
      /// Elementrank of requirement.
      /// </summary>
      [DataMember]
      public EntityId ElementRankId { get; set; }

      /// <summary>
      /// AssociatedProjectUserViews.
      /// </summary>
      [DataMember]
      [ViewDataChildView]
      public AssociatedProjectUserRequirementViewData Requirement { get; set; }

      /// <summary>
      /// Bool for jump-connection.
      /// </summary>
      [DataMember]
      public bool IsFixed { get; set; }

      /// <summary>
      /// List of variations the asset is associated with.
      /// </summary>
      [DataMember]
      public List<EntityId> VariationAssetIds { get; set; }

      /// <summary>
      /// Timestamp of the Viewdata (reference constructor).
      /// </summary>
      [DataMember]
      public DateTime TimeStamp { get; set; }

      /// <summary>
      /// Timestamp of the Viewdata (requirement constructor). Used in the copy buffer.
      /// </summary>
      [DataMember]
      public DateTime RequirementTimeStamp { get; set; }
   }

   /// <summary>
   /// ViewData for <see cref="RequirementsBacklogSchedulingViewData" /> line use case references.
   /// </summary>
   [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas" )]
   public class RequirementsBacklogUseCaseReferenceViewData : ViewData
   {
      /// <summary>
      /// Identifier of use case.
      /// </summary>
      [DataMember]
      public string Identifier { get; set; }

      /// <summary>
      /// Planned workload of use case.
      /// </summary>
      [DataMember]
      public long PlannedWorkload { get; set; }

      /// <summary>
      /// Name of use case.
      /// </summary>
      [DataMember]
      public string Name { get; set; }

      /// <summary>
      /// StereoTypeName of use case.
      /// </summary>
      [DataMember]
      public string StereoTypeName { get; set; }

      /// <summary>
      /// CurrentStateIcon of use case.
      /// </summary>
      [DataMember]
      public byte[] CurrentStateIcon { get; set; }

      /// <summary>
      /// CurrentStatePosition of use case.
      /// </summary>
      [DataMember]
      public long CurrentStatePosition { get; set; }

      /// <summary>
      /// CurrentStateName of use case.
      /// </summary>
      [DataMember]
      public string CurrentStateName { get; set; }
       
      /// <summary>
      /// Id of use case.
      /// </summary>
      [DataMember]
      public EntityId UseCaseId { get; set; }

      /// <summary>
      /// StereoTypeId of use case.
      /// </summary>
      [DataMember]
      public EntityId StereoTypeId { get; set; }

      /// <summary>
      /// CurrentStateId of use case.
      /// </summary>
      [DataMember]
      public EntityId CurrentStateId { get; set; }

      /// <summary>
      /// StereoTypeHierarchy of use case.
      /// </summary>
      [DataMember]
      public string StereoTypeHierarchy { get; set; }

      /// <summary>
      /// Dictionary for additional Attributes and Relations defined at the project <see cref="CalculationColumnInfo" />.
      /// </summary>
      [DataMember]
      public Dictionary<string, object> AdditionalValues { get; set; }

      /// <summary>
      /// ViewDataChildViewAttribute for additional databinding columns <see cref="AdditionalValues" />.
      /// </summary>
      [DataMember]
      [LazyViewDataChildViewCollection]
      public LazyViewDataCollection<ViewData> AdditionalChildRows { get; set; }

      /// <summary>
      /// List of requirements which are refinico requirements.
      /// </summary>
      [DataMember]
      public List<EntityId> DerivedRequirementIds { get; set; }

      /// <summary>
      /// RelativeRank of use case.
      /// </summary>
      [DataMember]
      public long RelativeRank { get; set; }

      /// <summary>
      /// Elementrank of use case.
      /// </summary>
      [DataMember]
      public EntityId ElementRankId { get; set; }

      /// <summary>
      /// Bool for jump-connection.
      /// </summary>
      [DataMember]
      public bool IsFixed { get; set; }

      /// <summary>
      /// List of variations the asset is associated with.
      /// </summary>
      [DataMember]
      public List<EntityId> VariationAssetIds { get; set; }

      /// <summary>
      /// Timestamp of the Viewdata (reference constructor).
      /// </summary>
      [DataMember]
      public DateTime TimeStamp { get; set; }

      /// <summary>
      /// Timestamp of the Viewdata (useCase constructor). Used in the copy buffer.
      /// </summary>
      [DataMember]
      public DateTime UseCaseTimeStamp { get; set; }
   }

   /// <summary>
   /// ViewData for <see cref="RequirementsBacklogSchedulingViewData" /> line activity reference.
   /// </summary>
   [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas" )]
   public class RequirementsBacklogActivityViewData : ViewData
   {
      /// <summary>
      /// WorkloadOfRequirementsSelectedForActivity.
      /// </summary>
      [DataMember]
      public long ActivityWorkload { get; set; }

      /// <summary>
      /// ActivityId.
      /// </summary>
      [DataMember]
      public EntityId ActivityId { get; set; }

      /// <summary>
      /// Dictionary for additional Attributes and Relations defined at the project <see cref="CalculationColumnInfo" />.
      /// </summary>
      [DataMember]
      public Dictionary<string, object> AdditionalValues { get; set; }

      /// <summary>
      /// Timestamp of the Viewdata (activity constructor).
      /// </summary>
      [DataMember]
      public DateTime TimeStamp { get; set; }
   }

   /// <summary>
   /// ViewData for <see cref="RequirementsBacklogSchedulingViewData" />. This is needed to display derived key slices on use cases on the "Use Case Encapsulation" tab.
   /// </summary>
   [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas" )]
   [ViewDataExtension( "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseViewData", "AdditionalChildren" )]
   public class UseCaseDerivedSliceViewData : ViewData
   {
      /// <summary>
      /// Name of requirement.
      /// </summary>
      [DataMember]
      public string Name { get; set; }

      /// <summary>
      /// StereoTypeName of requirement.
      /// </summary>
      [DataMember]
      public string StereoTypeName { get; set; }

      /// <summary>
      /// Id of requirement.
      /// </summary>
      [DataMember]
      public EntityId RequirementId { get; set; }

      /// <summary>
      /// StereoTypeId of requirement.
      /// </summary>
      [DataMember]
      public EntityId StereoTypeId { get; set; }

      /// <summary>
      /// StereoTypeHierarchy of requirement.
      /// </summary>
      [DataMember]
      public string StereoTypeHierarchy { get; set; }
   }

   /// <summary>
   /// ViewData to represent the references of <see cref="AssociatedProjectUser"/> to <see cref="Requirement"/>.
   /// </summary>
   [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas" )]
   public class AssociatedProjectUserRequirementViewData : ViewData
   {
      /// <summary>
      /// Dictionary for additional Attributes and Relations defined at the project <see cref="CalculationColumnInfo" />.
      /// </summary>
      [DataMember]
      public Dictionary<string, object> AdditionalValues { get; set; }

      /// <summary>
      /// AssociatedProjectUserViews.
      /// </summary>
      [DataMember]
      [ViewDataChildViewCollection]
      public ViewDataCollection<AssociatedProjectUserDetailViewData> AssociatedProjectUserViews { get; set; }

      /// <summary>
      /// Timestamp of the Viewdata containing this object.
      /// </summary>
      [DataMember]
      public DateTime TimeStamp { get; set; }
   }

   /// <summary>
   /// ViewData for <see cref="RequirementsBacklogSchedulingViewData" />.
   /// </summary>
   [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas" )]
   public class RequirementsBacklogSchedulingViewData : ViewData
   {
      /// <summary>
      /// Backlogs.
      /// </summary>
      [DataMember]
      [ViewDataChildViewCollection]
      public ViewDataCollection<RequirementsBacklogPackageViewData> RequirementsBacklogs { get; set; }

      /// <summary>
      /// Activities that are associated with the Backlog,
      /// pseudo node.
      /// </summary>
      [DataMember]
      [ViewDataChildViewCollection]
      public ViewDataCollection<RequirementsSchedulingActivityViewData> Activities { get; set; }

      /// <summary>
      /// Dictionary for additional Attributes and Relations defined at the project <see cref="CalculationColumnInfo" />.
      /// </summary>
      [DataMember]
      public Dictionary<string, object> AdditionalValues { get; set; }

      /// <summary>
      /// Name. Needed for creating a new package.
      /// </summary>
      [DataMember]
      public string Name { get; set; }

      /// <summary>
      /// GridColumns of requirements.
      /// </summary>
      [DataMember]
      [ViewDataChildViewCollection]
      public ViewDataCollection<GridColumnViewData> GridColumns { get; set; }

      /// <summary>
      /// GridColumns of packages.
      /// </summary>
      [DataMember]
      [ViewDataChildViewCollection]
      public ViewDataCollection<GridColumnViewData> PackageGridColumns { get; set; }

      /// <summary>
      /// GridColumns of activities.
      /// </summary>
      [DataMember]
      [ViewDataChildViewCollection]
      public ViewDataCollection<GridColumnViewData> ActivityGridColumns { get; set; }

      /// <summary>
      /// StereoTypeHierarchy of Backlog.
      /// </summary>
      [DataMember]
      public string StereoTypeHierarchy { get; set; }

      /// <summary>
      /// Settings of Package-Element.
      /// </summary>
      [DataMember]
      [ViewDataChildView]
      public ActivityBacklogSettingsViewData ViewSettings { get; set; }
   }

   /// <summary>
   /// ViewData for a domain backlog.
   /// </summary>
   [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas" )]
   public class DomainBacklogViewData : ViewData
   {
      /// <summary>
      /// Requirement-Backlogs of Domain-Backlog.
      /// </summary>
      [DataMember]
      [ViewDataChildViewCollection]
      public ViewDataCollection<RequirementsBacklogPackageViewData> DomainBacklogs { get; set; }

      /// <summary>
      /// Dictionary for additional Attributes and Relations defined at the project <see cref="CalculationColumnInfo" />.
      /// </summary>
      [DataMember]
      public Dictionary<string, object> AdditionalValues { get; set; }

      /// <summary>
      /// Name. Needed for creating a new package.
      /// </summary>
      [DataMember]
      public string Name { get; set; }

      /// <summary>
      /// GridColumns of requirements.
      /// </summary>
      [DataMember]
      [ViewDataChildViewCollection]
      public ViewDataCollection<GridColumnViewData> GridColumns { get; set; }

      /// <summary>
      /// StereoTypeHierarchy of Backlog.
      /// </summary>
      [DataMember]
      public string StereoTypeHierarchy { get; set; }

      /// <summary>
      /// Settings of Package-Element.
      /// </summary>
      [DataMember]
      [ViewDataChildView]
      public ActivityBacklogSettingsViewData ViewSettings { get; set; }
   }

   /// <summary>
   /// ViewData for <see cref="RequirementsBacklogSchedulingViewData" />.
   /// </summary>
   [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas" )]
   public class RequirementsBacklogPackageSettingsViewData : ViewData
   {
      /// <summary>
      /// Viewuuid is needed to save requirement-references due to decoupled relationships.
      /// </summary>
      [DataMember]
      public string ViewUuid { get; set; }

      /// <summary>
      /// ColumnsSettings of RequirementsGrid.
      /// </summary>
      [DataMember]
      public string ColumnSettings { get; set; }

      /// <summary>
      /// Grid expansion info.
      /// </summary>
      [DataMember]
      public bool GridExpanded { get; set; }

      /// <summary>
      /// GroupByColumnSettings.
      /// </summary>
      [DataMember]
      public string GroupByColumnSettings { get; set; }
   }

   /// <summary>
   /// ViewData for <see cref="RequirementsBacklogSchedulingViewData" />.
   /// </summary>
   [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas" )]
   public class RequirementsSchedulingActivitySettingsViewData : ViewData
   {
      /// <summary>
      /// Viewuuid is needed to save requirement-references due to decoupled relationships.
      /// </summary>
      [DataMember]
      public string ViewUuid { get; set; }

      /// <summary>
      /// ColumnsSettings of RequirementsGrid.
      /// </summary>
      [DataMember]
      public string ColumnSettings { get; set; }

      /// <summary>
      /// Grid expansion info.
      /// </summary>
      [DataMember]
      public bool GridExpanded { get; set; }

      /// <summary>
      /// GroupByColumnSettings.
      /// </summary>
      [DataMember]
      public string GroupByColumnSettings { get; set; }
   }

   /// <summary>
   /// ViewData for <see cref="RequirementsBacklogSchedulingViewData" />.
   /// </summary>
   [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas" )]
   public class ActivityBacklogSettingsViewData : ViewData
   {
      /// <summary>
      /// Viewuuid is needed to save requirement-references due to decoupled relationships.
      /// </summary>
      [DataMember]
      public string ViewUuid { get; set; }

      /// <summary>
      /// Header expansion info.
      /// </summary>
      [DataMember]
      public bool GridHeadersExpanded { get; set; }
   }

   /// <summary>
   /// Viewdata to handle requirements derived by mail.
   /// </summary>
   [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas" )]
   public class DerivedByMailViewData : ViewData
   {
      /// <summary>
      /// id to the original requirment.
      /// </summary>
      [DataMember]
      public EntityId RequirementId { get; set; }

      /// <summary>
      /// mailSubject.
      /// </summary>
      [DataMember]
      public string MailSubject { get; set; }

      /// <summary>
      /// mailFrom.
      /// </summary>
      [DataMember]
      public string MailFrom { get; set; }

      /// <summary>
      /// receiveDateTime.
      /// </summary>
      [DataMember]
      public DateTime? MailReceiveDateTime { get; set; }

      /// <summary>
      /// id to the mail.
      /// </summary>
      [DataMember]
      public EntityId MailId { get; set; }

      /// <summary>
      /// Stereotype Hierarchy.
      /// </summary>
      [DataMember]
      public string StereoTypeHierarchy { get; set; }
   }

   /// <summary>
   /// ViewData for <see cref="MailDescriptionViewData" />.
   /// </summary>
   [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas" )]
   [ViewDataExtension( "Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.MailDescriptionViewData", "AdditionalChildren" )]
   public class MailDescriptionDerivedRequirementViewData : ViewData
   {
      /// <summary>
      /// Requirement related to requirement.
      /// </summary>
      [DataMember]
      [ViewDataChildView]
      public MailDescriptionRequirementViewData Requirement { get; set; }
   }

   /// <summary>
   /// ViewData to represent a requirement for the <see cref="MailDescriptionDerivedRequirementViewData" />.
   /// </summary>
   [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas" )]
   public class MailDescriptionRequirementViewData : ViewData
   {
      /// <summary>
      /// Identifier of requirement.
      /// </summary>
      [DataMember]
      public string Identifier { get; set; }

      /// <summary>
      /// Name of requirement.
      /// </summary>
      [DataMember]
      public string RequirementName { get; set; }

      /// <summary>
      /// StereoTypeName of requirement.
      /// </summary>
      [DataMember]
      public string StereoTypeName { get; set; }

      /// <summary>
      /// CurrentStateIcon of requirement.
      /// </summary>
      [DataMember]
      public byte[] CurrentStateIcon { get; set; }

      /// <summary>
      /// CurrentStateName of requirement.
      /// </summary>
      [DataMember]
      public string CurrentStateName { get; set; }

      /// <summary>
      /// StereoTypeId of requirement.
      /// </summary>
      [DataMember]
      public EntityId StereoTypeId { get; set; }

      /// <summary>
      /// CurrentStateId of requirement.
      /// </summary>
      [DataMember]
      public EntityId CurrentStateId { get; set; }

      /// <summary>
      /// StereoTypeHierarchy of requirement.
      /// </summary>
      [DataMember]
      public string StereoTypeHierarchy { get; set; }
   }

   /// <summary>
   /// ImportViewData.
   /// </summary>
   [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas" )]
   public class ImportRequirementsFromWordAvailableImportViewData : ViewData
   {
      /// <summary>
      /// Name.
      /// </summary>
      [DataMember]
      public string Name { get; set; }

      /// <summary>
      /// Node description.
      /// </summary>
      [DataMember]
      public string Description { get; set; }

      /// <summary>
      /// true if the section is selected, false if not.
      /// </summary>
      [DataMember]
      public bool IsSelected { get; set; }

      /// <summary>
      /// true if the section is expanded, false if not.
      /// </summary>
      [DataMember]
      public bool IsExpanded { get; set; }
   }

   /// <summary>
   /// ImportViewData.
   /// </summary>
   [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas" )]
   public class ImportRequirementsFromWordSectionViewData : ViewData
   {
      /// <summary>
      /// Name.
      /// </summary>
      [DataMember]
      public string Name { get; set; }

      /// <summary>
      /// true if the section is selected, false if not.
      /// </summary>
      [DataMember]
      public bool IsSelected { get; set; }

   }

   /// <summary>
   /// ImportViewData.
   /// </summary>
   [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas" )]
   public class ImportRequirementsFromWordImportsViewData : ViewData
   {
      /// <summary>
      /// AvailableImports.
      /// </summary>
      [DataMember]
      [ViewDataChildViewCollection]
      public ViewDataCollection<ImportRequirementsFromWordAvailableImportViewData> AvailableImports { get; set; }

      /// <summary>
      /// ServerFilePath.
      /// </summary>
      [DataMember]
      public string ServerFilePath { get; set; }

      /// <summary>
      /// ClientFilePath.
      /// </summary>
      [DataMember]
      public string ClientFilePath { get; set; }

      /// <summary>
      /// The id of the selected package, can be null or empty if nothing is selected
      /// </summary>
      [DataMember]
      public EntityId SelectedPackageId { get; set; }

      /// <summary>
      /// The name of the selected package, can be null or empty if nothing is selected
      /// </summary>
      [DataMember]
      public string SelectedPackageName { get; set; }
   }

   /// <summary>
   /// ImportViewData.
   /// </summary>
   [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas" )]
   public class ImportRequirementsFromWordSettingsViewData : ViewData
   {
      /// <summary>
      /// Sections.
      /// </summary>
      [DataMember]
      [ViewDataChildViewCollection]
      public ViewDataCollection<ImportRequirementsFromWordSectionViewData> Sections { get; set; }

      /// <summary>
      /// HeadingLevel.
      /// </summary>
      [DataMember]
      public long HeadingLevel { get; set; }
   }

   /// <summary>
   /// ImportViewData.
   /// </summary>
   [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas" )]
   public class ImportRequirementsFromWordDialogData : ViewData
   {
      /// <summary>
      /// Settings view.
      /// </summary>
      [DataMember]
      [ViewDataChildView]
      public ImportRequirementsFromWordSettingsViewData SettingsView { get; set; }

      /// <summary>
      /// Import view.
      /// </summary>
      [DataMember]
      [ViewDataChildView]
      public ImportRequirementsFromWordImportsViewData ImportsView { get; set; }

      /// <summary>
      /// Results view.
      /// </summary>
      [DataMember]
      [ViewDataChildView]
      public ImportRequirementsFromWordResultsViewData ResultsView { get; set; }
   }

   /// <summary>
   /// A Requirement which was read from a mail or a Word document.
   /// </summary>
   [DataContract( Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas" )]
   public class ImportRequirementsFromWordResultViewData : ViewData
   {
      /// <summary>
      /// The identifier of the imported requirement. If the import of the requirement was not successful, this can be null.
      /// <remarks>If this property is null or empty, the stereotype of the imported requirement may also be null.</remarks>
      /// </summary>
      [DataMember]
      public string Identifier { get; set; }

      /// <summary>
      /// The name of the requirement.
      /// </summary>
      [DataMember]
      public string Name { get; set; }

      /// <summary>
      /// The name of the requirements stereotype.
      /// </summary>
      [DataMember]
      public string StereoTypeName { get; set; }

      /// <summary>
      /// The id of the requirements stereotype.
      /// </summary>
      [DataMember]
      public EntityId StereoTypeId { get; set; }

      /// <summary>
      /// Indicates whether the requirement has been updated.
      /// </summary>
      [DataMember]
      public bool IsUpdatedRequirement { get; set; }

      /// <summary>
      /// Indicates whether the import of this requirement has failed. Use the <see cref="ImportFailureReason" /> to find out why the import failed.
      /// </summary>
      [DataMember]
      public bool IsImportFailed { get; set; }

      /// <summary>
      /// The reason why the import of the requirement has failed. Is only set if <see cref="IsImportFailed" /> is <see langword="true" />.
      /// </summary>
      [DataMember]
      public string ImportFailureReason { get; set; }
   }
}
