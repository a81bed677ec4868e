/*
 * Holds one user property value together with facts about its property type: name, id, kind,
 * hidden flag, formats and an accepted stereotype. The value sits in one of several typed slots,
 * which mirror DefaultPropertyViewData and add byte array, byte array name and date-time slots.
 * The stereotype fields repeat those of PropertyTypeViewData.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Runtime.Serialization;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/CoreComponent/CoreViewDatas")]
    public class UserPropertyViewData : ViewData
    {
        /// <summary>
        /// Nothing here enforces that only the slot matching PropertyTypetype is filled; the
        /// nullable slots use null for "no value".
        /// </summary>
        [DataMember]
        public string ValueAsString { get; set; }

        [DataMember]
        public bool? ValueAsBool { get; set; }

        [DataMember]
        public long? ValueAsLong { get; set; }

        [DataMember]
        public string PropertyTypeName { get; set; }

        [DataMember]
        public EntityId PropertyTypeId { get; set; }

        [DataMember]
        public EntityId ValueAsEnumValueId { get; set; }

        [DataMember]
        public PropertyTypeType PropertyTypetype { get; set; }

        [DataMember]
        public string ValueAsReferenceName { get; set; }

        [DataMember]
        public EntityId ValueAsReferenceId { get; set; }

        [DataMember]
        public bool PropertyTypeIsHidden { get; set; }

        /// <summary>
        /// The bytes are a DataMember, so the whole array is serialized with the property.
        /// </summary>
        [DataMember]
        public byte[] ValueAsByteArray { get; set; }

        [DataMember]
        public string ValueAsByteArrayName { get; set; }

        [DataMember]
        public DateTime? ValueAsDateTime { get; set; }

        [DataMember]
        public ByteArrayFormat ByteArrayFormat { get; set; }

        [DataMember]
        public LargeTextFormat LargeTextFormat { get; set; }

        [DataMember]
        public double? ValueAsDouble { get; set; }

        [DataMember]
        public string AcceptedStereoTypeName { get; set; }

        [DataMember]
        public string AcceptedStereoTypeHierarchicalId { get; set; }

        [DataMember]
        public EntityId AcceptedStereoTypeId { get; set; }

        [DataMember]
        public string AcceptedStereoTypeHierarchy { get; set; }
    }
}
