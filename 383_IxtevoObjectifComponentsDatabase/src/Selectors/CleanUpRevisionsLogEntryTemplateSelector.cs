/*
 * Picks the data template for a clean-up log entry. Entries with HasErrors set get the error
 * template and others get the default one. Any other item, or a container that is not a
 * FrameworkElement, falls back to the base selector.
 */
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCleanUp.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.DatabaseComponent.DatabaseCleanUp.Selectors
{
    public class CleanUpRevisionsLogEntryTemplateSelector : DataTemplateSelector
    {
        public override System.Windows.DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
        {
            FrameworkElement frameworkElement = container as FrameworkElement;
            if (frameworkElement != null && item is DatabaseCleanUpLogEntryViewModel)
            {
                DatabaseCleanUpLogEntryViewModel logEntry = item as DatabaseCleanUpLogEntryViewModel;
                string resourceName = logEntry.HasErrors ? "CleanUpLogEntryErrorTemplate" : "CleanUpLogEntryDefaultTemplate";
                // FindResource searches up the container's resource chain to the application
                // resources and throws if the key is found nowhere.
                return frameworkElement.FindResource(resourceName) as DataTemplate;
            }
            return base.SelectTemplate(item, container);
        }
    }
}
