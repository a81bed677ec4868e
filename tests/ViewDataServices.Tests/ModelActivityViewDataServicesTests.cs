namespace ViewDataServices.Tests
{
    using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
    using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    public class ModelActivityViewDataServicesTests
    {
        [Fact]
        public void TheActivityIsServedByActivityViewDataService()
        {
            Assert.IsType<ActivityViewDataService>(ViewDataServiceFactory.GetViewDataService(null, typeof(ActivityViewData).FullName));
        }
    }
}
