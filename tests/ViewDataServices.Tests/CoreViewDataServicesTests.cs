namespace ViewDataServices.Tests
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    public class CoreViewDataServicesTests
    {
        [Fact]
        public void TheReviewIsServedByReviewViewDataService()
        {
            Assert.IsType<ReviewViewDataService>(ViewDataServiceFactory.GetViewDataService(null, typeof(ReviewViewData).FullName));
        }

        [Fact]
        public void TheEnumOfAPropertyTypeIsServedByEnumPropertyTypeViewDataService()
        {
            Assert.IsType<EnumPropertyTypeViewDataService>(ViewDataServiceFactory.GetViewDataService(null, typeof(EnumPropertyTypeViewData).FullName));
        }
    }
}
