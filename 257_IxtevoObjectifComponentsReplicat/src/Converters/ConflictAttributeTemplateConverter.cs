/*
 * Picks a data template for one attribute value in a conflict view, from the property name in
 * values[0] and the attribute view model in values[1]. Name patterns are tested first and take
 * precedence over the attribute's PropertyTypeKind. The type kind decides only when no name
 * matches, and the resulting key is looked up in application resources.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewDatas;
using Ixtevo.Objectif.Components.ReplicationComponent.ReplicationViewModels;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationXaml.Converters
{
    public class ConflictAttributeTemplateConverter : IMultiValueConverter
    {
        /// <summary>
        /// A shared instance for use from XAML, for example through x:Static.
        /// </summary>
        public static ConflictAttributeTemplateConverter Instance = new ConflictAttributeTemplateConverter();

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // While any binding is still unresolved, Binding.DoNothing keeps the target's current
            // template instead of clearing it.
            if (values == null || values.Any(v => v == DependencyProperty.UnsetValue))
            {
                return Binding.DoNothing;
            }

            #region get parameter values

            // Only the string form of values[0] is used, so any object whose ToString yields the
            // property name works.
            string propertyName = values[0].ToString();
            // A second value of another type yields null, meaning no template.
            var conflictAttribute = values[1] as ConflictEntityAttributeValueViewModel;
            if (conflictAttribute == null)
            {
                return null;
            }

            #endregion

            string resourceKey = null;

            #region can the property type be determined directly by the xml schema? 

            // Because later checks use Contains, order matters. "DurationUnit" is tested before
            // "Duration", so a name like "PlannedDurationUnit" gets the unit template. The same
            // holds for "WorkloadUnit" before "Workload". "Costs" must match exactly, while
            // "PersonalCosts" may appear anywhere in the name.
            if (propertyName == "Costs" ||
                propertyName.Contains("PersonalCosts"))
            {
                resourceKey = "Costs_ConflictEntityAttributeValueTemplate";
            }
            else if (propertyName.Contains("DurationUnit"))
            {
                resourceKey = "DurationUnit_ConflictEntityAttributeValueTemplate";
            }
            else if (propertyName.Contains("Duration"))
            {
                resourceKey = "Duration_ConflictEntityAttributeValueTemplate";
            }
            else if (propertyName.Contains("WorkloadUnit"))
            {
                resourceKey = "WorkloadUnit_ConflictEntityAttributeValueTemplate";
            }
            else if (propertyName.Contains("Workload"))
            {
                resourceKey = "Workload_ConflictEntityAttributeValueTemplate";
            }
            else if (propertyName.Contains("WorkingTime") || propertyName.Contains("WorkTime"))
            {
                resourceKey = "WorkingTime_ConflictEntityAttributeValueTemplate";
            }

            #endregion

            #region otherwise, look up the type of the attribute

            if (resourceKey == null)
            {
                // Reached only when no name pattern matched; any kind without its own case falls
                // to the string template.
                switch (conflictAttribute.PropertyTypeKind)
                {
                    case PropertyTypeKind.Boolean:
                        resourceKey = "BooleanConflictEntityAttributeValueTemplate";
                        break;
                    case PropertyTypeKind.Date:
                        resourceKey = "DateConflictEntityAttributeValueTemplate";
                        break;
                    case PropertyTypeKind.DateTime:
                        resourceKey = "DateTimeConflictEntityAttributeValueTemplate";
                        break;
                    case PropertyTypeKind.Icon:
                        resourceKey = "IconConflictEntityAttributeValueTemplate";
                        break;
                    case PropertyTypeKind.Picture:
                        resourceKey = "PictureConflictEntityAttributeValueTemplate";
                        break;
                    case PropertyTypeKind.RichText:
                        resourceKey = "RichTextConflictEntityAttributeValueTemplate";
                        break;
                    default:
                        resourceKey = "StringConflictEntityAttributeValueTemplate";
                        break;
                }
            }

            #endregion

            // TryFindResource returns null for a missing key, so a missing template gives null
            // rather than an exception.
            return Application.Current.TryFindResource(resourceKey);
        }

        /// <summary>
        /// One-way only; ConvertBack throws.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
