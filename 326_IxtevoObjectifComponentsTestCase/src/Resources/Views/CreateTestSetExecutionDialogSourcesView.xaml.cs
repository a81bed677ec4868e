/*
 * When the sources view's panel loads, focus moves to a descendant button named
 * SelectStateNamesBtn. If the sender is not a DependencyObject or no such button exists, nothing
 * happens.
 */
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore;
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseXaml.Resources.Views
{
    public partial class CreateTestSetExecutionDialogSourcesView : ResourceDictionary
    {
        private void DockPanel_Loaded(object sender, RoutedEventArgs e)
        {
            DependencyObject dependencyObject = sender as DependencyObject;

            if (dependencyObject != null)
            {
                Button button = UiHelper.FindVisualChildByName<Button>(dependencyObject, "SelectStateNamesBtn");
                button?.Focus();
            }
        }
    }
}
