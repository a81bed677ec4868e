/*
 * Value stream node in the browser, holding identifier, name and stereotype details.
 * ValueStreamProject refers to an OrganizationBrowserProjectViewData whose ContainedValueStreams
 * holds value streams, so the two types can form a cycle.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OrganizationBrowserComponent/OrganizationBrowserViewDatas")]
    public class ValueStreamViewData : ViewData
    {
        /// <summary>
        /// A string separate from Name, and nothing here makes it unique.
        /// </summary>
        [DataMember]
        public string Identifier { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }

        [DataMember]
        public EntityId StereoTypeId { get; set; }

        [DataMember]
        public string StereoTypeName { get; set; }

        [DataMember]
        public OrganizationBrowserProjectViewData ValueStreamProject { get; set; }
    }
}
