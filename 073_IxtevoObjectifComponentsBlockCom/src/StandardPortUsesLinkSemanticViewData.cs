using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas
{
    /// <summary>
    /// Representation of a StandardPortUsesLinkSemantic to pass the information between the server and client.
    /// </summary>
    /// Changing the numbering of DataMembers is subject to constraints, see https://msdn.microsoft.com/en-us/library/ms731045(v=vs.110).aspx
    /// <isNotCopied>true</isNotCopied>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BlockComponent/BlockViewDatas")]
    public class StandardPortUsesLinkSemanticViewData : ViewData
    {
        /// <summary>
        /// Shown name of the uses relationship; it can be null when none is set.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        // Added from AddStereoTypePropertyStrategy
        [DataMember]
        public string StereoTypeName { get; set; }

        // Added from AddStereoTypePropertyStrategy
        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// Tells the client whether this relationship is shown as read-only.
        /// </summary>
        [DataMember]
        public bool IsQueryOnly { get; set; }

        /// <summary>
        /// Id of the element on the server side of the uses relationship.
        /// </summary>
        [DataMember]
        public EntityId ServerElementId { get; set; }

        /// <summary>
        /// Id of the element on the client side of the uses relationship.
        /// </summary>
        [DataMember]
        public EntityId ClientElementId { get; set; }
    }
}
