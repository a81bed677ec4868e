/*
 * Always returns the DefaultDataGridHeaderTemplate resource found from the container, ignoring the
 * item. The result is null when the resource is absent.
 */
using System.Windows.Controls;
using System.Windows;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Selectors
{
    public class DataGridHeaderTemplateSelector : DataTemplateSelector
    {
        private static DataGridHeaderTemplateSelector _instance = new DataGridHeaderTemplateSelector();
        public static DataGridHeaderTemplateSelector Instance = _instance;

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The container must be a FrameworkElement, otherwise the cast throws.
            return (DataTemplate)((FrameworkElement)container).TryFindResource("DefaultDataGridHeaderTemplate");
        }
    }
}
