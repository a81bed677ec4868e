using Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels
{
    /// <summary>View model for SelectResourcePoolsDialogResourcePoolViewData</summary>
    public partial class SelectResourcePoolsDialogResourcePoolViewModel
    {
    }
}
