/*
 * Supplies dashboard layout presets and sends a changed dashboard configuration to the dashboard
 * service through ViewModelService. GetLayoutByType looks up a fixed table of five presets and
 * falls back to the Default preset for any type that has no entry.
 */
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services
{
  /// <summary>
  /// Defines known dashbaord layouts
  /// </summary>
  public class DashboardLayoutService
  {
    /// <summary>
    /// Service id
    /// </summary>
    private const string ServiceId = "Ixtevo.Objectif.Components.ReportingComponent.ReportingServices.DashBoardService";

    /// <summary>
    /// Updates dashbaord configuration based on specified darhbaord window model
    /// </summary>
    public static void UpdateDashDashboardConfiguration(DashBoardWindowModel dashBoardWindowModel)
    {
      // The model refreshes its configuration before it is sent, so the operation receives the
      // updated state; the model is both the target and the only item in the collection.
      dashBoardWindowModel.UpdateDashBoardConfiguration();

      var viewModelCollection = new List<ViewModel> { dashBoardWindowModel };
      ViewModelService.ExecuteOperation(ServiceId, "UpdateDashDashboardConfiguration", dashBoardWindowModel, viewModelCollection);
    }

    /// <summary>
    /// Returns layout for the specified layout type
    /// </summary>
    /// <param name="layoutType">The layout type</param> 
    public static DashBoardLayout GetLayoutByType(LayoutType layoutType)
    {
      // The table is rebuilt on every call, so each caller gets its own DashBoardLayout instances
      // and changing one does not alter later lookups.
      var layout = GetKnownDashboardLayouts().FirstOrDefault(l => l.LayoutType == layoutType);

      // Default is in the table, so this lookup always finds an entry and the method never returns
      // null.
      if (layout == null)
      {
        // fallack: return the first value
        layout = GetKnownDashboardLayouts().FirstOrDefault(l => l.LayoutType == LayoutType.Default);
      }

      return layout;
    }

    /// <summary>
    /// Returns all known layouts
    /// </summary>
    private static IEnumerable<DashBoardLayout> GetKnownDashboardLayouts()
    {
      // Big variants raise min height and item width by 30; multi-column presets set
      // IsColumnLayoutActivated, and ShowChartLabelWhenBreakingWidthIsReached stays false in all
      // five.
      return new[]
      {
        new DashBoardLayout {MinHeigth = 260, PanelItemMinWidth = 290, PanelColumnsCount = 4, IsColumnLayoutActivated = false, IsFlexActivated = true, LayoutType = LayoutType.Default},
        new DashBoardLayout {MinHeigth = 260, PanelItemMinWidth = 290, PanelColumnsCount = 2, IsColumnLayoutActivated = true, IsFlexActivated = true, LayoutType = LayoutType.TwoColumns},
        new DashBoardLayout {MinHeigth = 260, PanelItemMinWidth = 290, PanelColumnsCount = 3, IsColumnLayoutActivated = true, IsFlexActivated = true, LayoutType = LayoutType.ThreeColumns},
        new DashBoardLayout {MinHeigth = 290, PanelItemMinWidth = 320, PanelColumnsCount = 4, IsColumnLayoutActivated = false, IsFlexActivated = true, LayoutType = LayoutType.DefaultBig},
        new DashBoardLayout {MinHeigth = 290, PanelItemMinWidth = 320, PanelColumnsCount = 2, IsColumnLayoutActivated = true, IsFlexActivated = true, LayoutType = LayoutType.TwoColumnsBig}
      };
    }
  }
}
