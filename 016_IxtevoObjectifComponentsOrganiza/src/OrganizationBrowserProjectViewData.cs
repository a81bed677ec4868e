/*
 * Browser node for a project, carrying its name, its stereotype details and a
 * LazyViewDataCollection of ValueStreamViewData. Each value stream points back to a project
 * through ValueStreamProject, so the two types reference each other.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OrganizationBrowserComponent/OrganizationBrowserViewDatas")]
    public class OrganizationBrowserProjectViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public LazyViewDataCollection<ValueStreamViewData> ContainedValueStreams { get; set; }
    }
}
