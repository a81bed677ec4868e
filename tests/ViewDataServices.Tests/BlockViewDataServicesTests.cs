namespace ViewDataServices.Tests
{
    using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
    using Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    public class BlockViewDataServicesTests
    {
        [Fact]
        public void TheBlockDiagramWindowIsServedByBlockDiagramWindowDataService()
        {
            Assert.IsType<BlockDiagramWindowDataService>(ViewDataServiceFactory.GetViewDataService(null, typeof(BlockDiagramWindowData).FullName));
        }
    }
}
