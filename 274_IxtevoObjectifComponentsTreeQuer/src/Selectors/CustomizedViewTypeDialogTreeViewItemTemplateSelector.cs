/*
 * Chooses tree view item templates for a dialog: path view models get ViewTypePathTemplate,
 * property view models get ViewTypePropertyTemplate, and any other item goes to the base selector.
 */
using System.Windows;
using System.Windows.Controls;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryXaml.Selectors
{
    public class CustomizedViewTypeDialogTreeViewItemTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is ViewTypePathViewModel)
            {
                // The as cast yields null when the resource is missing or is not a DataTemplate.
                return ((FrameworkElement)container).TryFindResource("ViewTypePathTemplate") as DataTemplate;
            }
            else if (item is ViewTypePropertyViewModel)
            {
                return ((FrameworkElement)container).TryFindResource("ViewTypePropertyTemplate") as DataTemplate;
            }
            // The base DataTemplateSelector returns null, so other item types get no template.
            return base.SelectTemplate(item, container);
        }
    }
}
