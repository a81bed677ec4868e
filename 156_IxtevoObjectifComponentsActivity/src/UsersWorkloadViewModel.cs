using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels
{
/// <summary>
/// Defines the UsersWorkloadViewModel class.
/// The view model defines properties that contain information shown in the view. Some of the properties can be commands 
/// users can invoke by interacting with the view. Most of these properties correspond 
/// to properties in the view data returned at construction.
/// </summary>
    [ViewModel(typeof(UsersWorkloadViewData))]
    public partial class UsersWorkloadViewModel : ViewModel
    {
    }
}
