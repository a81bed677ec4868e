/*
 * Sets IntermediaryId on a block diagram region view model started with InitNew, then reads the
 * value back from its view data.
 */
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Xunit;

namespace ComponentViewModels.Tests
{
    public class BlockTests
    {
        [Fact]
        public void BlockDiagramRegion_ChangedIntermediaryIdIsWrittenToTheViewData()
        {
            var region = new BlockDiagramRegionViewModel();
            region.InitNew();
            region.IntermediaryId = "region-1";

            // The value must reach the view data, not only the view model property.
            Assert.Equal("region-1", region.GetViewData<BlockDiagramRegionViewData>().IntermediaryId);
        }
    }
}
