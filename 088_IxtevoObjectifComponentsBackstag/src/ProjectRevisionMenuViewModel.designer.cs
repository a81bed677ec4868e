namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels
{
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaViewModel;

    /// <summary>
    /// Auto generated view model. DO NOT CHANGE!
    /// </summary>
    public partial class ProjectRevisionMenuViewModel
    {
    }
}
