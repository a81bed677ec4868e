/*
 * Name and description of a cost category, carried as a list by ProjectDialogData.CostCategories.
 * Both strings stay null when unset, since nothing here assigns defaults.
 */
using System.Runtime.Serialization;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas
{
    [DataContract(Namespace = "http://Ixtevo.de/Objectif/Components/OrganizationBrowserComponent/OrganizationBrowserViewDatas")]
    public class CostCategoryViewData : ViewData
    {
        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string Name { get; set; }
    }
}
