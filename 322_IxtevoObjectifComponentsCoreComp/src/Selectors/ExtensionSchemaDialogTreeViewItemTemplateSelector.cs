/*
 * Chooses the tree view item template for extension schema dialog records by the type of view
 * model each DataRecord wraps. SelectTemplate accepts only a DataRecord in a FrameworkElement
 * container. SelectContextTemplate maps attribute, entity and relation view models to resource
 * keys found through the container's resource lookup. Any other input, an unknown item type, a
 * missing resource or a resource that is not a DataTemplate falls back to the base selector.
 */
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Selectors
{
    /// <summary>
    /// Selects and returns a template based on the data context
    /// </summary>
    public class ExtensionSchemaDialogTreeViewItemTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Keys are looked up with TryFindResource, so they must exist in the container's resource
        /// chain or the application resources.
        /// </summary>
        private const string ExtensionSchemaAttributeViewModelTemplateKey = "ExtensionSchemaAttributeViewModelTemplate";
        private const string ExtensionSchemaEntityViewModelTemplateKey = "ExtensionSchemaEntityViewModelTemplate";
        private const string ExtensionSchemaRelationViewModelTemplateKey = "ExtensionSchemaRelationViewModelTemplate";

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var dataRecord = item as DataRecord;
            if (dataRecord == null)
            {
                return base.SelectTemplate(item, container);
            }

            var frameworElement = container as FrameworkElement;
            if (frameworElement == null)
            {
                return base.SelectTemplate(item, container);
            }

            var dataTemplateOrNull = SelectContextTemplate(dataRecord, frameworElement);
            return dataTemplateOrNull ?? base.SelectTemplate(item, container);
        }

        private DataTemplate SelectContextTemplate(DataRecord dataRecord, FrameworkElement frameworElement)
        {
            // The type patterns match the wrapped DataItem, not the record itself, and the first
            // matching case wins.
            switch (dataRecord.DataItem)
            {
                case ExtensionSchemaAttributeViewModel _:
                    return frameworElement.TryFindResource(ExtensionSchemaAttributeViewModelTemplateKey) as DataTemplate;

                case ExtensionSchemaEntityViewModel _:
                    return frameworElement.TryFindResource(ExtensionSchemaEntityViewModelTemplateKey) as DataTemplate;

                case ExtensionSchemaRelationViewModel _:
                    return frameworElement.TryFindResource(ExtensionSchemaRelationViewModelTemplateKey) as DataTemplate;
            }

            return null;
        }
    }
}
