/*
 * Code-behind for a rich text viewer shown as an adorner over a grid cell. It has only a Cancel
 * action, which returns focus to the grid, and focus that lands on the control is passed to the
 * inner viewer.
 */
using System.Windows;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.XamDataGridExtensions;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Editors
{
    public partial class AdorningRichTextViewerControl : AdorningEditorControlBase
    {
        public AdorningRichTextViewerControl()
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
            if (e.OriginalSource is AdorningRichTextViewerControl)
            {
                this.richTextViewer.Focus();
            }
        }
    }
}
