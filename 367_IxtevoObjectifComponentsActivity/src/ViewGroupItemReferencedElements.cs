/*
 * Ten data contracts that describe elements a workspace view group item can reference: a user
 * story board, several chart instances, a Kanban board, an earned value analysis and a cumulative
 * flow diagram. All ten have the same four members: name, stereotype name, stereotype id and
 * stereotype hierarchy. Each carries a ViewDataExtension attribute naming the workspace type
 * ViewGroupReferenceItemViewData and the member name "ReferencedElements". Those two names are
 * plain strings, so the compiler does not check them and a rename on the workspace side will not
 * cause a build error here. No DataMember sets a Name, so renaming a property or class changes its
 * serialized name.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas
{
	#region UserStoryBoard Element

	/// <summary>
	/// Referenced user story board entry; the attribute strings must exactly match the workspace
	/// type's full name and its "ReferencedElements" member.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData", "ReferencedElements")]
    public class ViewGroupItemReferencedUserStoryBoardViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Display name of the stereotype, sent along with the id so that no lookup is needed to
        /// show it.
        /// </summary>
        [DataMember]
        public string StereoTypeName { get; set; }

        /// <summary>
        /// Typed id of the stereotype, kept apart from the name and the hierarchy.
        /// </summary>
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Hierarchy is held as a single string, not as a list of ids.
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }

	#endregion
	
	#region ProjectRoadMapChartInstanceViewData

	/// <summary>
	/// Referenced project road map chart instance; same shape as the user story board entry.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData", "ReferencedElements")]
    public class ViewGroupItemReferencedProjectRoadMapChartInstanceViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }

	#endregion
	
	#region ProjectResourceWorkloadChartInstanceViewData

	/// <summary>
	/// Referenced project resource workload chart instance; same four members and the same
	/// extension target.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData", "ReferencedElements")]
    public class ViewGroupItemReferencedProjectResourceWorkloadChartInstanceViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }

	#endregion

	#region OrganizationRoadMapChartInstanceViewData

	/// <summary>
	/// Referenced organization road map chart instance, built like the project road map entry but
	/// as a separate contract type.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData", "ReferencedElements")]
    public class ViewGroupItemReferencedOrganizationRoadMapChartInstanceViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
	
	#endregion
	
	#region OrganizationResourceChartInstanceViewData

	/// <summary>
	/// Referenced organization resource chart instance; the members match those of the other nine
	/// entries.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData", "ReferencedElements")]
    public class ViewGroupItemReferencedOrganizationResourceChartInstanceViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }

	#endregion
	
	#region KanbanBoardViewData

	/// <summary>
	/// Referenced Kanban board entry; same extension target and members.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData", "ReferencedElements")]
    public class ViewGroupItemReferencedKanbanBoardViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
	
	#endregion
	
	#region EarnedValueTreeMapChartInstanceData

	/// <summary>
	/// Referenced earned value tree map chart instance; its class name ends in "Data", not
	/// "ViewData", and that class name is part of its serialized contract name.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData", "ReferencedElements")]
    public class ViewGroupItemReferencedEarnedValueTreeMapChartInstanceData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
	
	#endregion

	#region EarnedValueAnalysisViewData

	/// <summary>
	/// Referenced earned value analysis entry, separate from the tree map chart entry above.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData", "ReferencedElements")]
    public class ViewGroupItemReferencedEarnedValueAnalysisViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
	
	#endregion
	
	#region CumulativeFlowDiagramViewData

	/// <summary>
	/// Referenced cumulative flow diagram entry; same four members.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData", "ReferencedElements")]
    public class ViewGroupItemReferencedCumulativeFlowDiagramViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
	
	#endregion
	
	#region BurnupChartInstanceViewData

	/// <summary>
	/// Referenced burnup chart instance, the last of the ten entries that share the
	/// "ReferencedElements" extension.
	/// </summary>
	[DataContract(Namespace = "http://Ixtevo.example/Objectif/Components/ActivityComponent/ActivityViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData", "ReferencedElements")]
    public class ViewGroupItemReferencedBurnupChartInstanceViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
	
	#endregion
}
