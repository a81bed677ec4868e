/*
 * Holds a block diagram's name, stereotype name and stereotype id, along with eight typed
 * collections of simple child view data (seven node kinds and one aggregation link kind) and one
 * untyped AdditionalChildren collection of plain ViewData that carries a different attribute.
 * Every property is a DataMember and none sets a Name, so each property name is also its
 * serialized element name, and renaming one breaks already stored or exchanged data.
 */
using System;
using System.Runtime.Serialization;

using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public partial class BlockDiagramSimpleViewData : ViewData
    {
        #region Managed

        [DataMember]
        public String Name { get; set; }

        [DataMember]
        public String StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// None of these collections is created by the class, so each one is null on a new instance
        /// and still null after deserialization when its element is absent. Check for null before
        /// iterating.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<BlockNodeSimpleViewData> SimpleBlockNodes { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<BlockInterfaceNodeSimpleViewData> SimpleBlockInterfaceNodes { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<SignalNodeSimpleViewData> SimpleSignalNodes { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<UnitNodeSimpleViewData> SimpleUnitNodes { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<QuantityKindNodeSimpleViewData> SimpleQuantityKindNodes { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<BlockValueTypeNodeSimpleViewData> SimpleValueTypeNodes { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<FlowSpecificationNodeSimpleViewData> SimpleFlowSpecificationNodes { get; set; }

        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<BlockAggregationLinkSimpleViewData> SimpleBlockAggregationLinks { get; set; }

        [DataMember]
        [ViewDataChildViewExtensionCollection]
        public ViewDataCollection<ViewData> AdditionalChildren { get; set; }
        #endregion
    }
}
