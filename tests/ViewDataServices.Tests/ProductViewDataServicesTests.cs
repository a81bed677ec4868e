namespace ViewDataServices.Tests
{
    using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
    using Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    public class ProductViewDataServicesTests
    {
        [Fact]
        public void TheFileProductIsServedByFileProductViewDataService()
        {
            Assert.IsType<FileProductViewDataService>(ViewDataServiceFactory.GetViewDataService(null, typeof(FileProductViewData).FullName));
        }
    }
}
