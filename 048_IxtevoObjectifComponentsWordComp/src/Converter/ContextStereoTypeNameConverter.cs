/*
 * Builds display text for an element's stereotype from a WPF multi-binding of a stereotype name
 * and a document kind string. It returns a localized type label followed by the name, or a
 * localized "no element" message when the name is empty or equals the unset constant. In that case
 * the template-specific message is chosen when the kind equals the template constant.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.OfficeCoreComponent;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using OfficeCoreConstants = Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreConstants;

namespace Ixtevo.Objectif.Components.WordComponent.WordXaml.Converter
{
    public class ContextStereoTypeNameConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Both bound values must be strings. Otherwise UnsetValue is returned, so WPF uses the
            // binding's fallback, for example while a source is still null.
            if (!(values[0] is string) || !(values[1] is string))
            {
                return DependencyProperty.UnsetValue;
            }
            string localizedTypeName = (string)LocalizationManager.Instance.Localize("BookmarkEditor_Element_Type", true, false, false);
            string stereoTypeName = (string)values[0];
            string fileExtensions = (string)values[1];
            if (string.IsNullOrEmpty(stereoTypeName) || stereoTypeName.Equals(OfficeCoreConstants.OFFICEDOCUMENT.UNSET_VALUE))
            {
                if (!fileExtensions.Equals(OfficeCoreConstants.OFFICEDOCUMENT.DOCUMENT_KIND_TEMPLATE))
                {
                    return LocalizationManager.Instance.Localize("BookmarkEditor_Element_DocumentHasNoElement", true, false, false);
                }
                else
                {
                    return LocalizationManager.Instance.Localize("BookmarkEditor_Element_DocumentTemplateHasNoElementType", true, false, false);
                }
            }
            else
            {
                // The label and name are joined with nothing inserted between them.
                return localizedTypeName + stereoTypeName;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
