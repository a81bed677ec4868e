using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Windows.Data;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    internal class ActivityResourcesConverter : IValueConverter
    {
        /// <summary>
        /// Joins each resource's user, pool and group names with commas. A semicolon separates one
        /// resource from the next, as in "A,P,G; B,Q,H".
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var resources = value as IEnumerable<ActivityResourceViewModel>;
            // A null value or a value of any other type returns an empty
            // string.
            if (!(value is IEnumerable<ActivityResourceViewModel>))
            {
                return string.Empty;
            }

            var resourceFullNameList = new StringBuilder();
            foreach (var resource in resources)
            {
                if (resourceFullNameList.Length > 0)
                {
                    resourceFullNameList.Append("; ");
                }
                resourceFullNameList.Append(resource.DatabaseUserFullName);
                resourceFullNameList.Append(',');
                resourceFullNameList.Append(resource.ResourcePoolName);
                resourceFullNameList.Append(',');
                resourceFullNameList.Append(resource.ProjectGroupName);
            }

            return resourceFullNameList.ToString();
        }

        /// <summary>
        /// One-way only; converting back throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
