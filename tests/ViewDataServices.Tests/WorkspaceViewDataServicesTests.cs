namespace ViewDataServices.Tests
{
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    public class WorkspaceViewDataServicesTests
    {
        [Fact]
        public void TheStereoTypeDetailIsServedByStereoTypeDetailViewDataService()
        {
            Assert.IsType<StereoTypeDetailViewDataService>(ViewDataServiceFactory.GetViewDataService(null, typeof(StereoTypeDetailViewData).FullName));
        }
    }
}
