/*
 * Reference from a project to another element: its own name plus the EntityId and name of a server
 * element. ProjectDialogData.ProjectReferences lists these, separately from the remote references.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OrganizationBrowserComponent/OrganizationBrowserViewDatas")]
    public class ProjectReferenceViewData : ViewData
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public EntityId ServerElementId { get; set; }

        [DataMember]
        public string ServerElementName { get; set; }
    }
}
