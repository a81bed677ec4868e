using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
    /// <summary>
    /// Representation of a BlockNodeBlockAggregation to pass the information between the server and client.
    /// </summary>
    /// <isNotCopied>true</isNotCopied>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public class BlockNodeBlockAggregationViewData : ViewData
    {
        /// <summary>
        /// Role name of the part, drawn as the label of the aggregation.
        /// </summary>
        [DataMember]
        // label
        public string PartRoleName { get; set; }

        // multiplicity
        [DataMember]
        public string PartCardinality { get; set; }

        // Added from AddStereoTypePropertyStrategy
        [DataMember]
        public string StereoTypeName { get; set; }

        // Added from AddStereoTypePropertyStrategy
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        // Additional information to be display
        [DataMember]
        public string ServerElementName { get; set; }

        /// <summary>
        /// Stereotype hierarchy text sent ready-made for display, next to the plain StereoTypeName.
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        /// <summary>
        /// Id of the server element, paired with ServerElementName.
        /// </summary>
        [DataMember]
        public EntityId ServerElementId { get; set; }
    }
}
