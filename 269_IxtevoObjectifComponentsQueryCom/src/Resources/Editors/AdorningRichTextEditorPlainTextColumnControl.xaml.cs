/*
 * Code-behind for a rich text editor shown as an adorner over a grid cell, with the cell's RTF
 * view model held in the RtfValue dependency property. OK first writes the formatted text back
 * through the editor's binding and then hands RtfValue to PlainTextRtfCellValueService. Cancel
 * reloads the editor from its source. Both paths then return focus to the grid.
 */
using System.Windows;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Utils;
using Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Views;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.XamDataGridExtensions;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Editors
{
    public partial class AdorningRichTextEditorPlainTextColumnControl : AdorningEditorControlBase
    {
        public static readonly DependencyProperty RtfValueProperty = DependencyProperty.Register(
            nameof(RtfValue), typeof(HierarchicalQueryRTFCellValueViewModel), typeof(AdorningRichTextEditorPlainTextColumnControl), new FrameworkPropertyMetadata(null));

        public AdorningRichTextEditorPlainTextColumnControl()
        {
            this.InitializeComponent();
            // Focus is requested in the constructor, before the control sits in the visual tree.
            // The GotFocus handler below repeats the request once the control itself receives
            // focus.
            this.richTextEditor.Focus();
        }

        public HierarchicalQueryRTFCellValueViewModel RtfValue
        {
            get => GetValue(RtfValueProperty) as HierarchicalQueryRTFCellValueViewModel;
            set => SetValue(RtfValueProperty, value);
        }
        
        public override void TriggerRowUpdate(object rowViewModel)
        {
            ((QueryGridView)this.AssociatedGridView).TriggerRecordUpdate((RowViewModel)rowViewModel);
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            var bindingExpr = this.richTextEditor.GetBindingExpression(UserInterfaceComponent.UiControls.RichTextEditor.RichTextEditor.FormattedTextValueProperty);
            if (bindingExpr != null)
            {
                bindingExpr.UpdateSource();
            }

            // The call follows UpdateSource, so the source of the editor's binding is already
            // updated when RtfValue is handed over.
            PlainTextRtfCellValueService.UpdateRtfColumnValue(RtfValue);            
            this.GiveFocusBackToGrid();
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            var bindingExpr = this.richTextEditor.GetBindingExpression(UserInterfaceComponent.UiControls.RichTextEditor.RichTextEditor.FormattedTextValueProperty);
            if (bindingExpr != null)
            {
                // UpdateTarget reads the source again, so any text typed since the last commit is
                // discarded.
                bindingExpr.UpdateTarget();
            }

            this.GiveFocusBackToGrid();
        }

        private void AdorningRichTextEditorControlGotFocus(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is AdorningRichTextEditorPlainTextColumnControl)
            {
                this.richTextEditor.Focus();
            }
        }
    }
}
