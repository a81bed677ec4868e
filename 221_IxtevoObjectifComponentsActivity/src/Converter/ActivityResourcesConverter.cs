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
        /// Joins each resource's user, pool and group names with commas. Nothing separates one
        /// resource from the next, so two resources run together, as in "A,P,GB,Q,H".
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var resources = value as IEnumerable<ActivityResourceViewModel>;
            // A null value or a value of any other type throws instead of returning an empty
            // string.
            if (!(value is IEnumerable<ActivityResourceViewModel>))
            {
                throw new NullReferenceException();
            }

            var resourceFullNameList = new StringBuilder();
            foreach (var resource in resources)
            {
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
