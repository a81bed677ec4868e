/*
 * Picks one item from a sequence of enum property value view models. By default it is the first
 * item whose Name is non-empty; when the converter parameter is "last" in any letter case, it is
 * the last such item. Input that is not such a sequence gives null, and so does a sequence where
 * no item has a name.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using System.Linq;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceXaml.Converters
{
    public class GetFirstOrLastNonEmptyMember : IValueConverter
    {
        public static GetFirstOrLastNonEmptyMember Instance = new GetFirstOrLastNonEmptyMember();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            IEnumerable<EnumPropertyTypeValueViewModel> list = value as IEnumerable<EnumPropertyTypeValueViewModel>;

            if (list == null)
            {
                return null;
            }

            // We want to return the first non-empty
            if (string.IsNullOrEmpty((string)parameter) || ((string)parameter).ToLower() != "last")
            {
                // Any parameter other than "last", including null or empty, takes this branch.
                // "LAST" is lowered to "last" and goes to the last-match return below.
                return list.FirstOrDefault<EnumPropertyTypeValueViewModel>(v => !string.IsNullOrEmpty((v).Name));
            }

            // Last non-empty.
            return list.LastOrDefault<EnumPropertyTypeValueViewModel>(v => !string.IsNullOrEmpty((v).Name));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
