/*
 * Chooses a cell DataTemplate by row model type. Spec-type rows get StereotypeCellTemplate,
 * attribute-definition rows get PropertyTypeCellTemplate, and enum-value rows get
 * EnumValueCellTemplate. Any other item, including null, gets null, so no template is chosen.
 */
using System.Windows;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewModels;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportXaml.Resources.Selectors
{
    public class MappingViewStereotypeColumnTemplateSelector : System.Windows.Controls.DataTemplateSelector
    {
        public DataTemplate StereotypeCellTemplate { get; set; }
        public DataTemplate PropertyTypeCellTemplate { get; set; }
        public DataTemplate EnumValueCellTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The tests run in order and the first match wins.
            if (item is SpecTypeMappingRowModel)
                return StereotypeCellTemplate;
            else if (item is AttributeDefinitionMappingRowModel)
                return PropertyTypeCellTemplate;
            else if (item is EnumValueMappingRowModel)
                return EnumValueCellTemplate;
            else
                return null;
        }
    }
}
