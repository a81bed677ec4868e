/*
 * Chooses the data template for rows of the hierarchy dialog's tree: a DataRecord holding an
 * entity view model gets QueryHierarchyEntityTemplate, one holding a property view model gets
 * QueryHierarchyPropertyTemplate, and anything else falls back to the base selector.
 */
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewModels;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Resources.Controls;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Dialogs
{
    internal class SelectQueryHierarchyDialogTreeViewItemTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is DataRecord record)
            {
                switch (record.DataItem)
                {
                    case SelectQueryHierarchyEntityViewModel _:
                        // TryFindResource searches outward from the container, so the template
                        // must be in its scope; a missing key or a resource that is not a
                        // DataTemplate yields null.
                        return ((FrameworkElement)container).TryFindResource("QueryHierarchyEntityTemplate") as DataTemplate;
                    case SelectQueryHierarchyPropertyViewModel _:
                        return ((FrameworkElement)container).TryFindResource("QueryHierarchyPropertyTemplate") as DataTemplate;
                }
            }

            return base.SelectTemplate(item, container);
        }
    }
}
