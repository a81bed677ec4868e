/*
 * Carries everything needed to draw one system context diagram: typed collections of planned
 * system, context element and context rule nodes, three kinds of link collections, untyped
 * extension collections for extra nodes and edges, nested goal and system context diagram nodes,
 * and diagram-level metadata. Each of the three node types nests its own semantic view data, so
 * window, node and semantic objects form a three-level tree. The collections are
 * ViewDataCollection instances marked as child views, unlike the plain string, id and number
 * members.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;


namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/GoalComponent/GoalViewDatas")]
    public class SystemContextDiagramWindowData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<PlannedSystemNodeViewData> PlannedSystemNodes { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<SystemContextElementNodeViewData> SystemContextElementNodes { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<SystemContextRuleNodeViewData> SystemContextRuleNodes { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ContextElementLinkViewData> SystemContextLinks { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ContextRuleApplicationLinkViewData> ContextRuleApplicationLinks { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<ContextElementRuleApplicationLinkViewData> ContextElementRuleApplicationLinks { get; set; }

        /// <summary>
        /// AdditionalNodes and AdditionalEdges are typed only as ViewData and carry an extension
        /// attribute, so their entries are not limited to the node and link types listed above.
        /// </summary>
        [DataMember]
        [ViewDataChildViewExtensionCollection]
        public ViewDataCollection<ViewData> AdditionalNodes { get; set; }

        [DataMember]
        [ViewDataChildViewExtensionCollection]
        public ViewDataCollection<ViewData> AdditionalEdges { get; set; }

        [DataMember]
        public string DiagramDescription { get; set; }

        [DataMember]
        public string DiagramContextName { get; set; }

        [DataMember]
        public EntityId DiagramContextId { get; set; }

        [DataMember]
        public double DiagramContextLabelPosition { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<GoalDiagramNodeViewData> ChildGoalDiagramNodes { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<SystemContextDiagramNodeViewData> ChildSystemContextDiagramNodes { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// DataContractSerializer writes a DateTime together with its DateTimeKind, so local, UTC
        /// and unspecified values are written differently.
        /// </summary>
        [DataMember]
        public DateTime RevisionDateTime { get; set; }
    }
}
