/*
 * Holds one element's position record as four plain serialized values: a numeric position, a Guid,
 * a stub flag and a timestamp.
 */
namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas
{
    using global::System;
    using global::System.Runtime.Serialization;

    using Ixtevo.RiaFramework.RiaViewData;

    ///<summary>
    /// A ElementPositionViewData.
    ///</summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/PackageComponent/PackageViewDatas")]
    public class ElementPositionViewData : ViewData
    {
        [DataMember]
        public long Position { get; set; }

        [DataMember]
        public Guid Uuid { get; set; }

        [DataMember]
        public bool Stub { get; set; }

        /// <summary>
        /// If the sender leaves these unset, the receiver gets DateTime.MinValue here and
        /// Guid.Empty in Uuid.
        /// </summary>
        [DataMember]
        public DateTime TimeStamp { get; set; }
    }
}
