/*
 * Declares data-contract view data classes for the requirement component: a goal-derived
 * requirement link edge, AI assistant requirement items, the derive-requirements-from-project
 * dialog with its related payloads, two workspace view group references and a requirement diagram
 * node. Every class derives from ViewData, uses the same contract namespace and exposes only
 * auto-properties marked [DataMember], so each holds state and has no behavior. Several classes
 * attach to other components' view data through ViewDataExtension attributes, which name a host
 * type's full name and one of its members. Further view data is nested through [ViewDataChildView]
 * properties.
 */
using System;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaDiagramEnums;

using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas
{
    /// <summary>
    /// The contract namespace becomes part of each serialized type's XML name; changing it, or
    /// renaming a [DataMember] property that sets no explicit Name, stops payloads written with the
    /// old names from matching these members.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramSimpleViewData", "AdditionalChildren")]
    public class GoalDerivedReqLinkSimpleViewData : ViewData
    {
        /// <summary>
        /// Waypoints travel as one string, not a list; this class does no parsing, so the text's
        /// format is fixed by whatever writes and reads it.
        /// </summary>
        [DataMember]
        public string WaypointsAsString
        {
            get;
            set;
        }

        [DataMember]
        public EdgeJoinKind CurrentEdgeJoinKind
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeName
        {
            get;
            set;
        }

        [DataMember]
        public EntityId StereoTypeId
        {
            get;
            set;
        }
    }
    #region AiAssistant

    /// <summary>
    /// One AI assistant requirement item with an identifier, name, content, selection flag and
    /// stereotype data. SimilarityItems is typed as base ViewData, so it can hold any view data
    /// subtype.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class AiAssistantItemRequirementViewData : ViewData
    {
        [DataMember]
        public string Identifier
        {
            get;
            set;
        }

        [DataMember]
        public string Content
        {
            get;
            set;
        }

        [DataMember]
        public string Name
        {
            get;
            set;
        }

        [DataMember]
        public bool IsSelected
        {
            get;
            set;
        }

        [DataMember]
        public string GeneratedAiAssistantId
        {
            get;
            set;
        }

        /// <summary>
        /// There is no initializer, so the collection is null until it is assigned or deserialized
        /// with a value; readers must handle both null and empty.
        /// </summary>
        [DataMember]
        public ViewDataCollection<ViewData> SimilarityItems
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeName
        {
            get;
            set;
        }

        [DataMember]
        public EntityId StereoTypeId
        {
            get;
            set;
        }

        [DataMember]
        public string OtherAcceptanceCriteria
        {
            get;
            set;
        }

        /// <summary>
        /// The super stereotype travels as a name only, with no matching id, unlike the
        /// StereoTypeName and StereoTypeId pair.
        /// </summary>
        [DataMember]
        public string SuperStereoTypeName
        {
            get;
            set;
        }
    }

    #endregion
    /// <summary>
    /// Dialog state for deriving requirements from another project. It carries the source project,
    /// source query and target package, each as an id plus a display name, the import options, a
    /// nested query grid and an import log. The source query appears twice, as SourceQueryUuid (a
    /// Guid) and SourceQueryId (an EntityId), and the two are serialized independently.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class DeriveRequirementsFromProjectDialogData : ViewData
    {
        [DataMember]
        public string SourceProjectName
        {
            get;
            set;
        }

        [DataMember]
        public EntityId SourceProjectEntityId
        {
            get;
            set;
        }

        [DataMember]
        public bool ImportAssociatedTestCases
        {
            get;
            set;
        }

        [DataMember]
        public bool ImportAssociatedAttachments
        {
            get;
            set;
        }

        [DataMember]
        public bool CreatePackageStructureForRequirements
        {
            get;
            set;
        }

        [DataMember]
        public Guid SourceQueryUuid
        {
            get;
            set;
        }

        [DataMember]
        [ViewDataChildView]
        public QueryGridViewData RequirementsQueryGrid
        {
            get;
            set;
        }

        [DataMember]
        public EntityId RequirementsTargetPackageId
        {
            get;
            set;
        }

        [DataMember]
        public string RequirementsTargetPackageName
        {
            get;
            set;
        }

        [DataMember]
        public EntityId SourceQueryId
        {
            get;
            set;
        }

        [DataMember]
        public string SourceQueryName
        {
            get;
            set;
        }

        [DataMember]
        [ViewDataChildView]
        public ImportLogDialogData DeriveImportLog
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Carries the derive choices as plain values under names different from the dialog's:
    /// CreateTestCases, CreateAttachments and TargetPackageId correspond in wording to
    /// ImportAssociatedTestCases, ImportAssociatedAttachments and RequirementsTargetPackageId. The
    /// source requirements are listed as ids rather than held in a query grid.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class DeriveRequirementsFromProjectRequirementsInfoViewData : ViewData
    {
        [DataMember]
        public bool CreateRequirementsHierarchically
        {
            get;
            set;
        }

        [DataMember]
        public bool CreateAttachments
        {
            get;
            set;
        }

        [DataMember]
        public bool CreateTestCases
        {
            get;
            set;
        }

        [DataMember]
        public EntityId SourceProjectId
        {
            get;
            set;
        }

        /// <summary>
        /// The list is null until assigned, and a repeated id is kept as a duplicate because
        /// List&lt;T&gt; does not deduplicate.
        /// </summary>
        [DataMember]
        public List<EntityId> SourceRequirementIds
        {
            get;
            set;
        }

        [DataMember]
        public EntityId TargetPackageId
        {
            get;
            set;
        }
        [DataMember]
        public EntityId SourceQueryId
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Both lists hold stereotype names as plain strings, not ids. Each is null until assigned, so
    /// null and empty remain distinct states after serialization.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class DeriveRequirementsFromProjectContextProjectEvaluationResultData : ViewData
    {
        [DataMember]
        public List<string> ContextMissingStereoTypes
        {
            get;
            set;
        }

        [DataMember]
        public List<string> ContextStereoTypesWithWrongHierarchy
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Holds only the import log, the same ImportLogDialogData type the dialog data carries as
    /// DeriveImportLog.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class DeriveRequirementsFromProjectResponseViewData : ViewData
    {
        [DataMember]
        [ViewDataChildView]
        public ImportLogDialogData DeriveImportLog
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Both ViewGroupItemReferenced classes attach to the ReferencedElements member of
    /// ViewGroupReferenceItemViewData and share Name, stereotype name and id, and
    /// StereoTypeHierarchy. Only the requirements diagram variant also nests a
    /// CurrentElementStateViewData.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData", "ReferencedElements")]
    public class ViewGroupItemReferencedOrganizationPerformanceChartInstanceViewData : ViewData
    {

        [DataMember]
        public string Name
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeName
        {
            get;
            set;
        }

        [DataMember]
        public EntityId StereoTypeId
        {
            get;
            set;
        }
        /// <summary>
        /// The hierarchy is one string, and this class defines no separator or order for it.
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy
        {
            get;
            set;
        }
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData", "ReferencedElements")]
    public class ViewGroupItemReferencedRequirementsDiagramViewData : ViewData
    {
        [DataMember]
        public string Name
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeName
        {
            get;
            set;
        }

        [DataMember]
        public EntityId StereoTypeId
        {
            get;
            set;
        }
        [DataMember]
        [ViewDataChildView]
        public CurrentElementStateViewData CurrentElementStateView
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeHierarchy
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Eight ViewDataExtension attributes attach this node to the AdditionalNodes member of eight
    /// diagram window data types in other components, so any change to this class reaches each of
    /// those hosts.
    /// </summary>
    [ViewDataExtension("Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.BlockDiagramWindowData", "AdditionalNodes")]
    [ViewDataExtension("Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.InternalBlockDiagramWindowData", "AdditionalNodes")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageDiagramWindowData", "AdditionalNodes")]
    [ViewDataExtension("Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextDiagramWindowData", "AdditionalNodes")]
    [ViewDataExtension("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData", "AdditionalNodes")]
    [ViewDataExtension("Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramWindowData", "AdditionalNodes")]
    [ViewDataExtension("Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramWindowData", "AdditionalNodes")]
    [ViewDataExtension("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityDiagramWindowData", "AdditionalNodes")]
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/RequirementComponent/RequirementViewDatas")]
    public class RequirementDiagramNodeViewData : ViewData
    {
        /// <summary>
        /// Position and size are doubles and ZIndex is a long. The class enforces no rule tying
        /// them together, so zero or negative sizes are kept exactly as given.
        /// </summary>
        [DataMember]
        public long ZIndex
        {
            get;
            set;
        }

        [DataMember]
        public bool IsExpanded
        {
            get;
            set;
        }

        /// <summary>
        /// Compartment heights are packed into one string; nothing here parses it or checks it
        /// against IsExpanded.
        /// </summary>
        [DataMember]
        public string RelativeCompartmentHeightsAsString
        {
            get;
            set;
        }

        [DataMember]
        public double Width
        {
            get;
            set;
        }

        [DataMember]
        public double X
        {
            get;
            set;
        }

        [DataMember]
        public double Y
        {
            get;
            set;
        }

        [DataMember]
        public double Height
        {
            get;
            set;
        }

        [DataMember]
        public string StereoTypeName
        {
            get;
            set;
        }

        [DataMember]
        public EntityId StereoTypeId
        {
            get;
            set;
        }

        /// <summary>
        /// The node nests two diagram views, RequirementsDiagram and RequirementsDiagramSimpleView.
        /// They are serialized independently, and either may be null.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public RequirementDiagramNodeRequirementDiagramViewData RequirementsDiagram
        {
            get;
            set;
        }

        [DataMember]
        public string IntermediaryId
        {
            get;
            set;
        }

        [DataMember]
        [ViewDataChildView]
        public RequirementsDiagramSimpleViewData RequirementsDiagramSimpleView
        {
            get;
            set;
        }

        [DataMember]
        public EntityId CreationSemanticElementId
        {
            get;
            set;
        }

        /// <summary>
        /// Being nullable, the color is serialized as nil when unset, which keeps "no value"
        /// distinct from every numeric value.
        /// </summary>
        [DataMember]
        public long? StereoTypeCustomColor
        {
            get;
            set;
        }
    }
}
