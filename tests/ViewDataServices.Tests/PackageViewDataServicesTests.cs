namespace ViewDataServices.Tests
{
    using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
    using Ixtevo.Priritro.Components.PackageComponent.PackageViewDataServices;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    public class PackageViewDataServicesTests
    {
        [Fact]
        public void ThePackageMergeLinkSharedPartIsServedByPackageMergeLinkSharedPartViewDataService()
        {
            Assert.IsType<PackageMergeLinkSharedPartViewDataService>(ViewDataServiceFactory.GetViewDataService(null, typeof(PackageMergeLinkSharedPartViewData).FullName));
        }
    }
}
