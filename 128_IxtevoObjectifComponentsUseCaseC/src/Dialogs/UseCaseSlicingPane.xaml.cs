/*
 * Closable pane whose close button removes its view model from the ViewModelFactory and then
 * closes the document panes bound to that view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseXaml.Dialogs
{
    public partial class UseCaseSlicingPane : ClosableContentControl
    {
        public UseCaseSlicingPane() { InitializeComponent(); }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // A failure in either step is only reported to the ErrorProvider and not rethrown, so
            // the click never propagates an exception; if removal throws, the panes stay open.
            try
            {
                var viewModel = DataContext as ViewModel;
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModel, true);
                WpfViewService.PaneService.ClosePanesInDocumentContentHost(viewModel);
            }
            catch (Exception exception)
            {
                ErrorProvider.Instance.AddError(exception);
            }
        }
    }
}
