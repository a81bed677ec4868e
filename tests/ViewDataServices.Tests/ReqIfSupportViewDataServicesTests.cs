namespace ViewDataServices.Tests
{
    using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
    using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDataServices;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    public class ReqIfSupportViewDataServicesTests
    {
        [Fact]
        public void TheReqIfMappingIsServedByReqIfMappingViewDataService()
        {
            Assert.IsType<ReqIfMappingViewDataService>(ViewDataServiceFactory.GetViewDataService(null, typeof(ReqIfMappingViewData).FullName));
        }
    }
}
