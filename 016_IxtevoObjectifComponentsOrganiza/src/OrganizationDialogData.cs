using System.Runtime.Serialization;
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas
{
    /// <summary>
    /// Data for the organization dialog: the region choices plus the element being edited.
    /// </summary>
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OrganizationBrowserComponent/OrganizationBrowserViewDatas")]
    public class OrganizationDialogData : ViewData
    {
        /// <summary>
        /// Typed from the backstage component via its using directive.
        /// </summary>
        [DataMember]
        public ViewDataCollection<GeographicalRegionViewData> AllAvailableGeographicalRegions { get; set; }

        [DataMember]
        public ElementViewData Element { get; set; }
    }
}
