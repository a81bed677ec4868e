/*
 * Picks a DataTemplate for each item in a mapping view: SpecTypeMappingRowModel rows get
 * SpecTypeRowTemplate, and every other item gets DefaultTemplate.
 */
using System.Windows;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportXaml.Resources.Selectors
{
    public class MappingViewPropertySourceTemplateSelector : System.Windows.Controls.DataTemplateSelector
    {
        public DataTemplate SpecTypeRowTemplate { get; set; }
        public DataTemplate DefaultTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // A null item fails this type test, so it also gets DefaultTemplate.
            if (item is SpecTypeMappingRowModel)
                return SpecTypeRowTemplate;
            else
                return DefaultTemplate;
        }
    }
}
