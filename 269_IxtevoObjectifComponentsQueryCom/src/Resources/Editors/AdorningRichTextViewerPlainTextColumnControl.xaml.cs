/*
 * Code-behind for a rich text viewer shown as an adorner over a grid cell. It carries the cell's
 * RTF view model in the RtfValue dependency property, which this code only stores. Cancel returns
 * focus to the grid, and focus that lands on the control itself is forwarded to the inner viewer.
 */
using System.Windows;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.XamDataGridExtensions;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Editors
{
    public partial class AdorningRichTextViewerPlainTextColumnControl : AdorningEditorControlBase
    {
        /// <summary>
        /// The default is null, so RtfValue stays null until a binding or a caller sets it.
        /// </summary>
        public static readonly DependencyProperty RtfValueProperty = DependencyProperty.Register(
            nameof(RtfValue), typeof(HierarchicalQueryRTFCellValueViewModel), typeof(AdorningRichTextViewerPlainTextColumnControl), new FrameworkPropertyMetadata(null));

        public HierarchicalQueryRTFCellValueViewModel RtfValue
        {
            get => GetValue(RtfValueProperty) as HierarchicalQueryRTFCellValueViewModel;
            set => SetValue(RtfValueProperty, value);
        }

        public AdorningRichTextViewerPlainTextColumnControl()
        {
            this.InitializeComponent();
            this.richTextViewer.Focus();
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            this.GiveFocusBackToGrid();
        }

        private void AdorningRichTextViewerControlGotFocus(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is AdorningRichTextViewerPlainTextColumnControl)
            {
                this.richTextViewer.Focus();
            }
        }
    }
}
