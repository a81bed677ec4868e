/*
 * Project menu view data with five nested views for the import, export, share, revision and
 * settings sub-menus. Each is a DataMember marked ViewDataChildView, and any one left unset is
 * null by default. Apart from the revision entry, it has the same shape as
 * OrganizationMenuViewData.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
	public class ProjectMenuViewData : ViewData
	{
        [DataMember]
        [ViewDataChildView]
        public ProjectImportMenuViewData ProjectImportMenu { get; set; }
        
        [DataMember]
        [ViewDataChildView]
        public ProjectExportMenuViewData ProjectExportMenu { get; set; }
        
        [DataMember]
        [ViewDataChildView]
        public ProjectShareMenuViewData ProjectShareMenu { get; set; }
        
        [DataMember]
        [ViewDataChildView]
        public ProjectRevisionMenuViewData ProjectRevisionMenu { get; set; }
        
        [DataMember]
        [ViewDataChildView]
        public ProjectSettingsMenuViewData ProjectSettingsMenu { get; set; }

    }
}
