/*
 * Splits a panel's design size among its child controls and repeats the split down through nested
 * panels and tab pages. In a horizontal panel each child gets the panel's height and an equal
 * share of the width left after fixed-width children. In a vertical panel each child gets the
 * panel's width and an equal share of the remaining height, where fixed children also use up room
 * for visible top and left labels. The caller must set the root panel's design size first, because
 * each level reads its parent's values.
 */
using System.Linq;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsServices.Helpers
{
    public static class DesignSizeCalculator
    {
        /// <summary>
        /// Height taken for a fixed control with no height of its own, and taken again for each
        /// visible top or left label.
        /// </summary>
        private const int MIN_HEIGHT_LABEL = 21;

        /// <summary>
        /// Every child receives the same share, whatever its own sizing kind. Example: width 600,
        /// fixed widths 100 and unset (counted as 50), and three star children give 450 / 3 = 150
        /// each. With no star children the divisor becomes 1 and each child gets all 450.
        /// </summary>
        public static void CalculateDesignWidths(FormControlPanelViewData parentPanel)
        {
            foreach (FormControlViewData control in parentPanel.Controls.Items)
            {
                // panels
                var panel = control as FormControlPanelViewData;
                if (parentPanel.Orientation == FormsCommon.Enums.OrientationKind.Horizontal)
                {
                    double width = parentPanel.DesignWidth;
                    foreach (var factionedControl in parentPanel.Controls.Items.Where(c => c.HorizontalSizing == FormsCommon.Enums.CellSizingKind.Fixed))
                    {
                        width -= factionedControl.Width.HasValue ? factionedControl.Width.Value : 50;
                    }
                    var fillCount =
                        parentPanel.Controls.Items.Count(
                            c => c.HorizontalSizing == FormsCommon.Enums.CellSizingKind.Star);

                    // Convert.ToInt64 rounds to the nearest integer, with halves going to even:
                    // 450 / 4 = 112.5 becomes 112.
                    control.DesignWidth = System.Convert.ToInt64(width / (fillCount == 0 ? 1 : fillCount));
                    control.DesignHeight = parentPanel.DesignHeight;
                }
                else
                {
                    double height = parentPanel.DesignHeight;
                    foreach (var factionedControl in parentPanel.Controls.Items.Where(c => c.VerticalSizing == FormsCommon.Enums.CellSizingKind.Fixed))
                    {
                        height -= factionedControl.Height.HasValue ? factionedControl.Height.Value : MIN_HEIGHT_LABEL;
                        if (factionedControl is FormControlLabeledViewData && factionedControl is FormControlLabeledViewData)
                        {
                            var labeledControl = factionedControl as FormControlLabeledViewData;
                            var topLabel = labeledControl.Labels.Items.FirstOrDefault(l => l.Location == FormsCommon.Enums.LabelLocationKind.Top);
                            var leftLabel = labeledControl.Labels.Items.FirstOrDefault(l => l.Location == FormsCommon.Enums.LabelLocationKind.Left);
                            if (topLabel != null && topLabel.Visibility == FormsCommon.Enums.VisibilityKind.Visible)
                            {
                                height = height - MIN_HEIGHT_LABEL;
                            }
                            if (leftLabel != null && leftLabel.Visibility == FormsCommon.Enums.VisibilityKind.Visible)
                            {
                                height = height - MIN_HEIGHT_LABEL;
                            }
                        }
                    }

                    control.DesignWidth = parentPanel.DesignWidth;

                    var fillCount =
                            parentPanel.Controls.Items.Count(
                                c => c.VerticalSizing == FormsCommon.Enums.CellSizingKind.Star);

                    control.DesignHeight = System.Convert.ToInt64(height / (fillCount == 0 ? 1 : fillCount));

                }

                // The recursion runs only after this child's own size is set, since the nested
                // call reads that size as its parent size.
                if (panel != null)
                {
                    CalculateDesignWidths(panel);
                }

                var tabControl = control as FormControlTabControlViewData;
                if (tabControl != null)
                {
                    foreach (var tabpage in tabControl.TabPages.Items)
                    {
                        tabpage.DesignWidth = control.DesignWidth;
                        tabpage.DesignHeight = control.DesignHeight;
                        // Recursiv -> wenn ein Tab wiederum Tabs enthält
                        CalculateDesignWidths(tabpage);
                    }
                }
            }
        }
    }
}
