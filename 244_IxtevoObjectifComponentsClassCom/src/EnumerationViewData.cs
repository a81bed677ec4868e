/*
 * Represents an enumeration with the same name, stereotype and position members as the delegate
 * view data, plus its enumeration values.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
    [ViewDataExtensionAttribute("Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData", "AdditionalChildren")]
    public class EnumerationViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        /// <summary>
        /// EnumerationValues uses LazyViewDataCollection with the lazy child collection attribute,
        /// unlike the ViewDataCollection members elsewhere in these files.
        /// </summary>
        [DataMember]
        [LazyViewDataChildViewCollection]
        public LazyViewDataCollection<EnumerationValueViewData> EnumerationValues { get; set; }

        [DataMember]
        public long Position { get; set; }

        [DataMember]
        public EntityId ElementPositionId { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
}
