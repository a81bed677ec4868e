/*
 * Carries a class event with its name, technical name, and stereotype name, id and hierarchy
 * string, plus a long Position and an ElementPositionId. DelegateViewData and EnumerationViewData
 * share these stereotype and position members.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas
{
    using System.Runtime.Serialization;
    using Ixtevo.RiaFramework.RiaViewData;

    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/ClassComponent/ClassViewDatas")]
    public class ClassEventViewData : ViewData
    {
        [DataMember]
        public string TechnicalName { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public long Position { get; set; }

        [DataMember]
        public EntityId ElementPositionId { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
}
