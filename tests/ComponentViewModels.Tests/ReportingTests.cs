using System.Linq;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;
using Ixtevo.RiaFramework.RiaViewData;
using Xunit;

namespace ComponentViewModels.Tests
{
    public class ReportingTests
    {
        public ReportingTests() => Component.Start();

        [Fact]
        public void DashBoardChart_IsDeletedOnTheServerOnlyAfterTheUserConfirms()
        {
            var chartId = new EntityId("Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrappers.DashBoardItemChart", "4", 1);
            var chart = Component.Loaded<DashBoardItemChartViewModel>(new DashBoardItemChartViewData { EntityId = chartId });
            var delete = Component.Command(chart, typeof(DashBoardItemChartViewDeleteCommand));

            Component.View.ConfirmAnswer = false;
            delete.Execute(chart, "view");
            Assert.Empty(Component.Server.Deleted);

            Component.View.ConfirmAnswer = true;
            delete.Execute(chart, "view");
            Assert.Equal(chartId, Component.Server.Deleted.Single().EntityId);
        }

        [Fact]
        public void DashBoardLayout_PlacesTilesInTheColumnsItsLayoutNames()
        {
            Assert.Equal(2d, DashboardLayoutService.GetLayoutByType(LayoutType.TwoColumns).PanelColumnsCount);
            Assert.Equal(3d, DashboardLayoutService.GetLayoutByType(LayoutType.ThreeColumns).PanelColumnsCount);
            Assert.True(DashboardLayoutService.GetLayoutByType(LayoutType.TwoColumnsBig).PanelItemMinWidth
                        > DashboardLayoutService.GetLayoutByType(LayoutType.TwoColumns).PanelItemMinWidth);
        }
    }
}
