/*
 * Supplies a localized tooltip text to a XAML binding, using a key set on the converter itself.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiControls.Converter
{
    /// <summary>
    /// Gives the localized text of ToolTipTextKey for the bound element. Used as a markup extension.
    /// </summary>
    public class RelativeTranslationConverter : MarkupExtension, IValueConverter
    {
        public string ToolTipTextKey { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bound value is ignored and only triggers the lookup, so every use gets the text
            // for this instance's ToolTipTextKey.
            return LocalizationManager.Instance.LocalizeString(ToolTipTextKey);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only: a binding that writes back through this converter throws.
            throw new NotSupportedException();
        }
    }
}
