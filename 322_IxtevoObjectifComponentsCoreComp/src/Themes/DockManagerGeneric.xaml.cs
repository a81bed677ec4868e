/*
 * Code-behind for a dock manager resource dictionary whose handlers close panes and open settings.
 * The close button and a middle click both walk up from the clicked element to its PaneTabItem and
 * close that pane with the remove action. The settings button expects its DataContext to be an
 * element whose own DataContext is the view model.
 */
using System.Diagnostics.CodeAnalysis;
using Infragistics.Windows.DockManager;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Windows;
using System.Windows.Input;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Themes
{
    [SuppressMessage("Microsoft.Usage", "CA2240:ImplementISerializableCorrectly")]
    public partial class DockManagerGeneric : ResourceDictionary
    {
        private void PaneHeaderCloseBtn_OnClick(object sender, RoutedEventArgs e)
        {
            if (!(sender is FrameworkElement frameworkElement))
            {
                return;
            }

            if (!(UiHelper.TryFindParent<PaneTabItem>(frameworkElement) is PaneTabItem tabItem))
            {
                return;
            }
            
            var contentPane = tabItem.Pane;
            // Setting the action before the close command makes this close remove the pane instead
            // of following its configured close action.
            contentPane.CloseAction = PaneCloseAction.RemovePane;
            contentPane.ExecuteCommand(ContentPaneCommands.Close);
        }
        
        private void SettingsButton_Click(object sender, RoutedEventArgs e)
        {
            if ((!(sender is FrameworkElement frameworkElement)) 
                || !(frameworkElement.DataContext is FrameworkElement element))
            {
                return; 
            }

            if (!(element.DataContext is ViewModel viewModel))
            {
                return;
            }

            if (viewModel is IQualityAssessmentOutput)
            {
                // Only quality assessment outputs act on the settings click. The command is
                // fetched from the view model's command table by a fixed full name and run with
                // the view model and the element.
                viewModel.Commands["Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewModels.Commands.QualityAssessmentOutputViewEditSettingsCommand"].Execute(viewModel, element);
            }
        }

        private void DockableTabItem_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // MouseDown fires for every button, so only a pressed middle button closes the tab.
            if (e.MiddleButton != MouseButtonState.Pressed)
            {
                return;
            }
            
            if(!(sender is FrameworkElement frameworkElement))
            {
                return;
            }
            
            if (!(UiHelper.TryFindParent<PaneTabItem>(frameworkElement) is PaneTabItem tabItem))
            {
                return;
            }

            var contentPane = tabItem.Pane;
            contentPane.CloseAction = PaneCloseAction.RemovePane;
            contentPane.ExecuteCommand(ContentPaneCommands.Close);
        }
    }
}
