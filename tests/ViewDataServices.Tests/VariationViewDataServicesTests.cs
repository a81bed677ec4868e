namespace ViewDataServices.Tests
{
    using Ixtevo.Objectif.Components.VariationComponent.VariationViewDatas;
    using Ixtevo.Objectif.Components.VariationComponent.VariationViewDataServices;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    public class VariationViewDataServicesTests
    {
        [Fact]
        public void TheVariationPointIsServedByVariationPointViewDataService()
        {
            Assert.IsType<VariationPointViewDataService>(ViewDataServiceFactory.GetViewDataService(null, typeof(VariationPointViewData).FullName));
        }
    }
}
