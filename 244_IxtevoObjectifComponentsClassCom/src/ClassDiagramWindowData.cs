/*
 * Holds the content of a class diagram window: the diagram's name, description, context and
 * stereotype, a revision timestamp, and separate typed collections for class nodes, requirement
 * nodes and five kinds of links. Two base-typed collections, AdditionalNodes and AdditionalEdges,
 * accept any view data type.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
  [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
  public class ClassDiagramWindowData : Ixtevo.RiaFramework.RiaViewData.ViewData
  {
    [DataMember]
    public string Name { get; set; }
    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramClassNodeViewData> ClassNodes { get; set; }
    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramClassAssociationLinkViewData> ClassAssociationLinks { get; set; }
    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassAggregationLinkViewData> ClassAggregationLinks { get; set; }
    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassGeneralisationLinkViewData> ClassGeneralisationLinks { get; set; }
    /// <summary>
    /// The stereotype is sent as both a name and an id; nothing here keeps the two in step.
    /// </summary>
    [DataMember]
    public string StereoTypeName { get; set; }
    [DataMember]
    public Ixtevo.RiaFramework.RiaViewData.EntityId StereoTypeId { get; set; }
    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDependsRelationshipLinkViewData> ClassDependsLinks { get; set; }
    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramClassExtendsRelationshipLinkViewData> ClassExtendsRelationshipLinks { get; set; }
    /// <summary>
    /// AdditionalEdges and AdditionalNodes are declared as collections of the base ViewData, so any
    /// derived type can be placed in them, unlike the typed collections above.
    /// </summary>
    [DataMember]
    [ViewDataChildViewExtensionCollection]
    public ViewDataCollection<Ixtevo.RiaFramework.RiaViewData.ViewData> AdditionalEdges { get; set; }
    [DataMember]
    public string DiagramDescription { get; set; }
    [DataMember]
    [ViewDataChildViewExtensionCollection]
    public ViewDataCollection<Ixtevo.RiaFramework.RiaViewData.ViewData> AdditionalNodes { get; set; }
    [DataMember]
    public string DiagramContextName { get; set; }
    [DataMember]
    public Ixtevo.RiaFramework.RiaViewData.EntityId DiagramContextId { get; set; }
    /// <summary>
    /// A single double places the context label; unlike the nodes, it has no separate X and Y.
    /// </summary>
    [DataMember]
    public double DiagramContextLabelPosition { get; set; }
    [DataMember]
    [ViewDataChildViewCollection]
    public ViewDataCollection<Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.RequirementClassDiagramNodeViewData> ChildReqClassDiagramNodes { get; set; }
    [DataMember]
    public string StereoTypeHierarchy { get; set; }
    /// <summary>
    /// DateTime is a value type, so an unset revision time is serialized as DateTime.MinValue
    /// rather than left out.
    /// </summary>
    [DataMember]
    public DateTime RevisionDateTime { get; set; }
  }
}
