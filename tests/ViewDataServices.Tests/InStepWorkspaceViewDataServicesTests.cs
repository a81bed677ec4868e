namespace ViewDataServices.Tests
{
    using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas;
    using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDataServices;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    public class InStepWorkspaceViewDataServicesTests
    {
        [Fact]
        public void TheNavigationBarIsServedByNavigationBarViewDataService()
        {
            Assert.IsType<NavigationBarViewDataService>(ViewDataServiceFactory.GetViewDataService(null, typeof(NavigationBarViewData).FullName));
        }
    }
}
