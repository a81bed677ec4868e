using System;
using System.Windows.Data;
using System.Windows.Markup;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Converters;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore
{
    /// <summary>
    /// Shows a bound enum value by its localized name ("TypeName_Member"), e.g.
    /// <c>{uiCore:TypeMapper {Binding}}</c> in a combo box item template.
    /// </summary>
    [MarkupExtensionReturnType(typeof(object))]
    public class TypeMapperExtension : MarkupExtension
    {
        public TypeMapperExtension()
        {
        }

        public TypeMapperExtension(Binding binding)
        {
            Binding = binding;
        }

        public Binding Binding { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            Binding.Converter = LocalizeStringConverter.Instance;
            return Binding.ProvideValue(serviceProvider);
        }
    }
}
