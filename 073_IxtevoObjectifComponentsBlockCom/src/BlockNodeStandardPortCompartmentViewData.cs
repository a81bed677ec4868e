/*
 * Declares serializable view-data contracts for the block component: three compartment shapes,
 * each with the same four members, and two view-group item shapes that carry a name, stereotype
 * details and a nested element-state child view. Each class derives from ViewData and opts its
 * properties into serialization one by one. The two item classes also carry a ViewDataExtension
 * attribute naming a workspace view-data type and its ReferencedElements member. Nothing here
 * computes values: senders fill the properties and receivers read them.
 */
#region 

using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas.Constants;


#endregion Usings

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
    /// <summary>
    /// The data contract namespace and the class name together identify this contract on the wire,
    /// so renaming either one breaks exchange with any peer still using the old contract.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public class BlockNodeStandardPortCompartmentViewData : ViewData
    {
        /* The DataMemberAttribute has to be attached to every property which should be transmitted via ViewDataRetrieval,
         * ViewDataUpdate ...
        */

        [DataMember]
        public long Position { get; set; }

        /// <summary>
        /// No explicit Name is given on these members, so the property name itself is the
        /// serialized member name, and renaming a property changes the contract.
        /// </summary>
        [DataMember]
        public double Height { get; set; }

        [DataMember]
        public bool IsVisible { get; set; }

        /// <summary>
        /// This flag is stored on its own rather than computed here from Position and IsVisible, so
        /// the sender must keep it consistent with those values.
        /// </summary>
        [DataMember]
        public bool IsFirstVisibleCompartment { get; set; }
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public class BlockNodeReferencePropertyCompartmentViewData : ViewData
    {
        /* The DataMemberAttribute has to be attached to every property which should be transmitted via ViewDataRetrieval,
         * ViewDataUpdate ...
        */

        [DataMember]
        public long Position { get; set; }

        [DataMember]
        public double Height { get; set; }

        [DataMember]
        public bool IsVisible { get; set; }

        [DataMember]
        public bool IsFirstVisibleCompartment { get; set; }
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public class BlockNodeBlockAggregationCompartmentViewData : ViewData
    {
        /* The DataMemberAttribute has to be attached to every property which should be transmitted via ViewDataRetrieval,
         * ViewDataUpdate ...
        */

        [DataMember]
        public long Position { get; set; }

        [DataMember]
        public double Height { get; set; }

        [DataMember]
        public bool IsVisible { get; set; }

        [DataMember]
        public bool IsFirstVisibleCompartment { get; set; }
    }

    /// <summary>
    /// This class and the next one have identical members and the same extension attribute
    /// arguments; only the class name, and therefore the contract name, distinguishes them.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData", "ReferencedElements")]
    public class ViewGroupItemReferencedInternalBlockDiagramViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// The child view still needs DataMember to be serialized, and a null value is carried as
        /// null because nothing here creates a default.
        /// </summary>
        [DataMember]
        [ViewDataChildView]
        public CurrentElementStateViewData CurrentElementStateView { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    [ViewDataExtension("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData", "ReferencedElements")]
    public class ViewGroupItemReferencedBlockDiagramViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        [ViewDataChildView]
        public CurrentElementStateViewData CurrentElementStateView { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
}
