using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
    /// <summary>
    /// Representation of a Unit to pass the information between the server and client.
    /// </summary>
    /// <isNotCopied>true</isNotCopied>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public class UnitNodeUnitViewData : ViewData
    {
        // Used for RiaSingleLineTextBox
        [DataMember]
        public string Name { get; set; }

        // Added from AddStereoTypePropertyStrategy
        [DataMember]
        public string StereoTypeName { get; set; }

        // Added from AddStereoTypePropertyStrategy
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Tells the client whether the unit is shown as read-only.
        /// </summary>
        [DataMember]
        public bool IsQueryOnly { get; set; }

        /// <summary>
        /// The quantity kind is sent both as a shown name and as an id in QuantityKindId.
        /// </summary>
        [DataMember]
        public string QuantityKindName { get; set; }

        [DataMember]
        public EntityId QuantityKindId { get; set; }

        [DataMember]
        public string Symbol { get; set; }

        // Used for CurrentElementState
        [DataMember]
        public byte[] CurrentStateIcon { get; set; }

        /// <summary>
        /// The current state travels as an icon, a name and an id, filled in from the element's
        /// current state.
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
