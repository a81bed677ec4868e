/*
 * Serializes an internal block diagram node: stacking order, expanded flag, compartment heights as
 * a string, width, height, X, Y, stereotype name, id and nullable color, an intermediary id and a
 * creation semantic element id. It also holds two child views: one with the diagram's name and
 * stereotype, and one InternalBlockDiagramSimpleViewData. Seven ViewDataExtension attributes name
 * window data types and their AdditionalNodes member only as strings, so renaming any of them goes
 * unnoticed by the compiler and silently breaks the link.
 */
using System;
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData", "AdditionalNodes")]
    [ViewDataExtension("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas.ActivityDiagramWindowData", "AdditionalNodes")]
    [ViewDataExtension("Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas.ClassDiagramWindowData", "AdditionalNodes")]
    [ViewDataExtension("Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.GoalDiagramWindowData", "AdditionalNodes")]
    [ViewDataExtension("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.PackageDiagramWindowData", "AdditionalNodes")]
    [ViewDataExtension("Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextDiagramWindowData", "AdditionalNodes")]
    [ViewDataExtension("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData", "AdditionalNodes")]
    public partial class RequirementInternalBlockDiagramNodeViewData : ViewData
    {
        #region Managed

        [DataMember]
        public long ZIndex { get; set; }

        [DataMember]
        public bool IsExpanded { get; set; }

        [DataMember]
        public String RelativeCompartmentHeightsAsString { get; set; }

        [DataMember]
        public double Width { get; set; }

        [DataMember]
        public double X { get; set; }

        [DataMember]
        public double Y { get; set; }

        [DataMember]
        public double Height { get; set; }

        [DataMember]
        public String StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// InternalBlockDiagram and InternalBlockDiagramSimpleView are null until assigned and are
        /// filled separately, so a caller must check each one on its own.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public RequirementInternalBlockDiagramNodeInternalBlockDiagramViewData InternalBlockDiagram { get; set; }

        [DataMember]
        public String IntermediaryId { get; set; }

        [DataMember]
        [ViewDataChildView]
        public InternalBlockDiagramSimpleViewData InternalBlockDiagramSimpleView { get; set; }

        [DataMember]
        public EntityId CreationSemanticElementId { get; set; }

        /// <summary>
        /// This stays null when unset. DataContractSerializer never runs a constructor, so no
        /// default color is supplied on deserialization.
        /// </summary>
        [DataMember]
        public Nullable<long> StereoTypeCustomColor { get; set; }
        #endregion
    }
}
