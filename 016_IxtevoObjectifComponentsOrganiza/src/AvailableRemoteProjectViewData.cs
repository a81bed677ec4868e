/*
 * Serializable row for one remote project offered for selection. It carries region, parent
 * organization and stereotype hierarchy as display strings, a selection flag, and a Guid for the
 * project. SelectRemoteProjectsViewData holds a list of these rows.
 */
using System;
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas
{
    /// <summary>
    /// Every class here uses this same contract namespace, and members are serialized under their
    /// property names. Changing the namespace or renaming a DataMember property changes the wire
    /// names a peer expects.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OrganizationBrowserComponent/OrganizationBrowserViewDatas")]
    public class AvailableRemoteProjectViewData : ViewData
    {
        [DataMember]
        public string GeographicalRegionName { get; set; }

        [DataMember]
        public bool IsSelected { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string ParentOrganizationName { get; set; }

        /// <summary>
        /// A Guid rather than an EntityId, so an unset value serializes as Guid.Empty.
        /// </summary>
        [DataMember]
        public Guid RemoteProjectUuid { get; set; }

        [DataMember]
        public string StereoTypeHierarchy { get; set; }
    }
}
