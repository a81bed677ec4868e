namespace ViewDataServices.Tests
{
    using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
    using Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    public class QueryViewDataServicesTests
    {
        [Fact]
        public void TheHierarchicalQueryGridIsServedByHierarchicalQueryGridViewDataService()
        {
            Assert.IsType<HierarchicalQueryGridViewDataService>(ViewDataServiceFactory.GetViewDataService(null, typeof(HierarchicalQueryGridViewData).FullName));
        }
    }
}
