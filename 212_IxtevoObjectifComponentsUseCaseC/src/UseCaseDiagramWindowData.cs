using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;
using System;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas
{
    /// <summary>
    /// ViewData for window of UseCaseDiagram objects.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/UseCaseComponent/UseCaseViewDatas")]
    public class UseCaseDiagramWindowData : ViewData
    {
        /// <summary>
        /// Gets or sets UseCaseNodes contained in this UseCaseDiagram
        /// </summary>
        [DataMember]
        public ViewDataCollection<UseCaseDiagramUseCaseNodeViewData> UseCaseNodes { get; set; }
        /// <summary>
        /// Gets or sets ActorNodes
        /// </summary>
        [DataMember]
        public ViewDataCollection<UseCaseDiagramActorNodeViewData> ActorNodes { get; set; }
        /// <summary>
        /// Gets or sets UseCaseCommunicatesLinks
        /// </summary>
        [DataMember]
        public ViewDataCollection<UseCaseCommunicatesLinkViewData> UseCaseCommunicatesLinks { get; set; }
        /// <summary>
        /// Gets or sets UseCaseExtendsLinks
        /// </summary>
        [DataMember]
        public ViewDataCollection<UseCaseExtendsLinkViewData> UseCaseExtendsLinks { get; set; }
        /// <summary>
        /// Gets or sets UseCaseIncludesLinks
        /// </summary>
        [DataMember]
        public ViewDataCollection<UseCaseIncludesLinkViewData> UseCaseIncludesLinks { get; set; }
        /// <summary>
        /// Gets or sets UseCaseGeneralizationLinks
        /// </summary>
        [DataMember]
        public ViewDataCollection<UseCaseGeneralizationLinkViewData> UseCaseGeneralizationLinks { get; set; }
        /// <summary>
        /// Gets or sets ActorGeneralizationLinks
        /// </summary>
        [DataMember]
        public ViewDataCollection<ActorGeneralizationLinkViewData> ActorGeneralizationLinks { get; set; }
        /// <summary>
        /// Gets or sets PersonaNodes
        /// </summary>
        [DataMember]
        public ViewDataCollection<PersonaNodeViewData> PersonaNodes { get; set; }
        /// <summary>
        /// Gets or sets RepresentsLinks
        /// </summary>
        [DataMember]
        public ViewDataCollection<RepresentsLinkViewData> RepresentsLinks { get; set; }
        /// <summary>
        /// Gets or sets the AdditionalNodes of target element contained in this Drawing Surface
        /// </summary>
        [DataMember]
        public ViewDataCollection<ViewData> AdditionalNodes { get; set; }
        /// <summary>
        /// Gets or sets the AdditionalEdges of target element contained in this Drawing Surface
        /// </summary>
        [DataMember]
        public ViewDataCollection<ViewData> AdditionalEdges { get; set; }
        /// <summary>
        /// Gets or sets PersonaScenarioNodes
        /// </summary>
        [DataMember]
        public ViewDataCollection<PersonaScenarioNodeViewData> PersonaScenarioNodes { get; set; }
        /// <summary>
        /// Gets or sets PersonaScenarioLinks
        /// </summary>
        [DataMember]
        public ViewDataCollection<PersonaScenarioLinkViewData> PersonaScenarioLinks { get; set; }
        /// <summary>
        /// Gets or sets PersonaScenSpecializeUseCaseLinks
        /// </summary>
        [DataMember]
        public ViewDataCollection<PersonaScenSpecializeUseCaseLinkViewData> PersonaScenSpecializeUseCaseLinks { get; set; }
        /// <summary>
        /// Gets or sets ChildReqUseCaseDiagramNodes
        /// </summary>
        [DataMember]
        public ViewDataCollection<RequirementUseCaseDiagramNodeViewData> ChildReqUseCaseDiagramNodes { get; set; }
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string DiagramDescription { get; set; }
        [DataMember]
        public EntityId StereoTypeId { get; set; }
        [DataMember]
        public string StereoTypeName { get; set; }
        [DataMember]
        public EntityId DiagramContextId { get; set; }
        [DataMember]
        public string DiagramContextName { get; set; }
        [DataMember]
        public DateTime RevisionDateTime { get; set; }
        [DataMember]
        public double DiagramContextLabelPosition { get; set; }
    }
}
