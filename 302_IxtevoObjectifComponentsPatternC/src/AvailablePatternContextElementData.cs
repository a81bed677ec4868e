/*
 * Serializable view data describing one element that can be picked as a pattern context, with its
 * name, stereotype details and client and server element names.
 */
namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas {
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PatternComponent/PatternViewDatas")]
    public class AvailablePatternContextElementData : ViewData {

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// With Name and ServerElementName, this matches the arguments of
        /// GetPatternContextElementDisplayName, which falls back to the client and server names
        /// when Name is empty.
        /// </summary>
        [DataMember]
        public string ClientElementName { get; set; }

        [DataMember]
        public string ServerElementName { get; set; }

        [DataMember]
        public bool IsPatternContext { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

    }
}
