using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
    /// <summary>
    /// Representation of a BlockNodeStandardPort to pass the information between the server and client.
    /// </summary>
    /// <isNotCopied>true</isNotCopied>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public class BlockNodeStandardPortViewData : ViewData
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
        /// Stereotype hierarchy text sent ready-made for display, next to the plain StereoTypeName.
        /// </summary>
        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
}
