/*
 * Checks that the KPI dialog keeps its type name when the selected type is cleared. The dialog is
 * loaded with EarnedValue as both its type name and its only available type, so the selected type
 * resolves to that entry.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Xunit;

namespace ComponentViewModels.Tests
{
    public class ReportingTests
    {
        private const string EarnedValue = "Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.DashboardItems.EarnedValueIndicatorItem";

        public ReportingTests() => Component.Start();

        [Fact]
        public void KPIDialog_ClearingTheSelectedTypeFallsBackToTheDefaultType()
        {
            var dialog = Component.Loaded<DashBoardItemKPIDialogModel>(new DashBoardItemKPIDialogData
            {
                DashBoardItemTypeName = EarnedValue,
                AvailableDashBoardItemTypes = new ViewDataCollection<DashBoardItemTypeViewData>(new List<DashBoardItemTypeViewData>
                {
                    new DashBoardItemTypeViewData { Name = EarnedValue, AvailableDetailedTypes = new List<DashBoardItemDetailedType>() }
                })
            });
            // The selected type is looked up from the type name among the available types.
            Assert.Equal(EarnedValue, dialog.DashBoardItemType.Name);

            dialog.DashBoardItemType = null;

            // After the selection is set to null, the name falls back to EarnedValue instead of
            // becoming empty.
            Assert.Equal(EarnedValue, dialog.DashBoardItemTypeName);
        }
    }
}
