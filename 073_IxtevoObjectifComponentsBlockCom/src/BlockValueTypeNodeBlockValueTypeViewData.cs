using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
    /// <summary>
    /// Representation of a BlockValueType to pass the information between the server and client.
    /// </summary>
    /// <isNotCopied>true</isNotCopied>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public class BlockValueTypeNodeBlockValueTypeViewData : ViewData
    {
        // Used for RiaSingleLineTextBox
        [DataMember]
        public string Name { get; set; }

        // Added from AddStereoTypePropertyStrategy
        [DataMember]
        public string StereoTypeName { get; set; }

        // Corresponding semantic view for this node view. It is also a <see cref="ViewData"/> object that
        // contains the necessary information about properties of the semantic Element.
        [DataMember]
        [ViewDataChildView]
        public BlockValueTypeNodeUnitPropertyViewData UnitPropertyView { get; set; }

        // Added from AddStereoTypePropertyStrategy
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        // Corresponding semantic view for this node view. It is also a <see cref="ViewData"/> object that
        // contains the necessary information about properties of the semantic Element.
        [DataMember]
        [ViewDataChildView]
        public BlockValueTypeNodeQuantityKindPropertyViewData QuantityKindPropertyView { get; set; }

        /// <summary>
        /// Property views are sent in full with the value type, unlike the lazy collection in
        /// BlockValueTypeViewData.
        /// </summary>
        [DataMember]
        [ViewDataChildViewCollection]
        public ViewDataCollection<BlockValueTypeNodeBlockValueTypePropertyViewData> ChildBlockValueTypeProperties { get; set; }

        /// <summary>
        /// Tells the client whether the value type is shown as read-only.
        /// </summary>
        [DataMember]
        public bool IsQueryOnly { get; set; }

        // Used for CurrentElementState
        [DataMember]
        public byte[] CurrentStateIcon { get; set; }

        /// <summary>
        /// The current state travels as an icon, a name and an id.
        /// </summary>
        [DataMember]
        public string CurrentStateName { get; set; }

        /// <summary>
        /// Id of the current state that goes with CurrentStateName and CurrentStateIcon.
        /// </summary>
        [DataMember]
        public EntityId CurrentStateId { get; set; }

        // Additional information to be display
        // Added from UpdateStereoTypeVisualizationAction
        [DataMember]
        public long? StereoTypeCustomColor { get; set; }
    }
}
