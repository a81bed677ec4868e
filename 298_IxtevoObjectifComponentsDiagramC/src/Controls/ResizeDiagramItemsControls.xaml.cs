/*
 * Exposes a static placement callback for WPF popups that sets the popup above its target. Each
 * read of the property creates a new delegate around PlacePopup, which returns one vertical-axis
 * placement.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Ixtevo.Objectif.Components.DiagramComponent.DiagramXaml.Controls
{
    /// <summary>
    /// Interaction logic for ResizeDiagramItemsControls.xaml
    /// </summary>
    public partial class ResizeDiagramItemsControls : UserControl
    {
        public ResizeDiagramItemsControls()
        {
            this.InitializeComponent();
        }

        public static CustomPopupPlacementCallback CustomPopupPlacementCallback
        {
            get
            {
                return new CustomPopupPlacementCallback(PlacePopup);
            }
        }

        public static CustomPopupPlacement[] PlacePopup(Size popupSize, Size targetSize, Point offset)
        {
            Point points = new Point(0, 0);
            // Subtracting the popup height keeps the popup above the target, and offset.Y then
            // moves it by the full vertical offset. Example: 30 high with offset 0 gives Y = -30.
            points.Y = points.Y - popupSize.Height + offset.Y;
            // Only half of offset.X is applied, to the left. Example: width 120 with offset X 8
            // gives X = -60 - 4 = -64.
            points.X = points.X - (popupSize.Width / 2) - (offset.X / 2);
            return new CustomPopupPlacement[] { new CustomPopupPlacement(points, PopupPrimaryAxis.Vertical) };
        }
    }
}
