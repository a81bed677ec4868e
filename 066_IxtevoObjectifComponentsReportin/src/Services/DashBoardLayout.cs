/*
 * Plain settings object for one dashboard layout: minimum panel height and item width, column
 * count, and flags for flex, column and chart-label behavior.
 */
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services
{
  public class DashBoardLayout
  {
    public double MinHeigth { get; set; }

    public double PanelItemMinWidth { get; set; }

    public double PanelColumnsCount { get; set; }

    public LayoutType LayoutType { get; set; }

    public bool IsFlexActivated { get; set; }

    public bool IsColumnLayoutActivated { get; set; }

    public bool ShowChartLabelWhenBreakingWidthIsReached { get; set; }
  }
}
