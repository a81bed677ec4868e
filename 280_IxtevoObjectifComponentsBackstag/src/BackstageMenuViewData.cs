/*
 * Forms the root of the backstage menu view-data tree. It holds one nested view for each menu
 * area: create, organization, project, personal and system. Each property is a DataMember marked
 * ViewDataChildView, and any one left unset stays null.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas
{
	[DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/BackstageComponent/BackstageViewDatas")]
	public class BackstageMenuViewData : ViewData
	{
		[DataMember]
        [ViewDataChildView]
        public CreateMenuViewData CreateMenu { get; set; }

		[DataMember]
        [ViewDataChildView]
        public OrganizationMenuViewData OrganizationMenu { get; set; }

		[DataMember]
        [ViewDataChildView]
        public ProjectMenuViewData ProjectMenu { get; set; }

        [DataMember]
        [ViewDataChildView]
        public PersonalMenuViewData PersonalMenu { get; set; }

        [DataMember]
        [ViewDataChildView]
        public SystemMenuViewData SystemMenu { get; set; }
    }
}
