/*
 * Code-behind for a rich text editor shown as an adorner over a grid cell. OK pushes the edited
 * formatted text into the bound source. Cancel reloads the editor from that source and drops the
 * edit. Both then return focus to the grid.
 */
using System.Windows;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
using Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Views;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.XamDataGridExtensions;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Editors
{
    public partial class AdorningRichTextEditorControl : AdorningEditorControlBase
    {
        public AdorningRichTextEditorControl()
        {
            this.InitializeComponent();
            this.richTextEditor.Focus();
        }
        
        /// <summary>
        /// The row view model must be a RowViewModel and the associated grid view a QueryGridView;
        /// otherwise the casts throw.
        /// </summary>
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

            this.GiveFocusBackToGrid();
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            var bindingExpr = this.richTextEditor.GetBindingExpression(UserInterfaceComponent.UiControls.RichTextEditor.RichTextEditor.FormattedTextValueProperty);
            if (bindingExpr != null)
            {
                bindingExpr.UpdateTarget();
            }

            this.GiveFocusBackToGrid();
        }

        private void AdorningRichTextEditorControlGotFocus(object sender, RoutedEventArgs e)
        {
            // Only focus that lands on the control itself is forwarded to the inner editor, so
            // focus moving among its child elements is not redirected.
            if (e.OriginalSource is AdorningRichTextEditorControl)
            {
                this.richTextEditor.Focus();
            }
        }
    }
}
