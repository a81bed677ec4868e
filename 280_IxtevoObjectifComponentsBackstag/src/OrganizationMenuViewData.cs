/*
 * Organization menu view data holding four nested views for the import, export, share and settings
 * sub-menus. Each is a DataMember marked ViewDataChildView and stays null when unset. It has the
 * same shape as ProjectMenuViewData except that it has no revision sub-menu.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
	public class OrganizationMenuViewData : ViewData
	{
        [DataMember]
        [ViewDataChildView]
        public OrganizationImportMenuViewData OrganizationImportMenu { get; set; }
        
        [DataMember]
        [ViewDataChildView]
        public OrganizationExportMenuViewData OrganizationExportMenu { get; set; }
		
        [DataMember]
        [ViewDataChildView]
        public OrganizationShareMenuViewData OrganizationShareMenu { get; set; }

        [DataMember]
        [ViewDataChildView]
        public OrganizationSettingsMenuViewData OrganizationSettingsMenu { get; set; }

    }
}
