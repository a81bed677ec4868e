/*
 * Holds a default value in one of several typed slots. The nullable slots use null for "no value",
 * so false or 0 stays distinguishable from unset.
 */
using Ixtevo.RiaFramework.RiaViewData;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class DefaultPropertyViewData : ViewData
    {
        /// <summary>
        /// Nothing in this class limits how many of the value slots are filled at once.
        /// </summary>
        [DataMember]
        public string ValueAsString { get; set; }

        [DataMember]
        public bool? ValueAsBool { get; set; }

        [DataMember]
        public long? ValueAsLong { get; set; }

        [DataMember]
        public EntityId ValueAsEnumValueId { get; set; }

        [DataMember]
        public string ValueAsReferenceName { get; set; }

        [DataMember]
        public EntityId ValueAsReferenceId { get; set; }

        [DataMember]
        public double? ValueAsDouble { get; set; }
    }
}
