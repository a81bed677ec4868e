using System;
using System.Windows.Data;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
    /// <summary>
    /// Create and add button relationship available or designer context converter.
    /// </summary>
    public class CreateAndAddButtonRelationshipAvailableOrInDesignerContextConverter : IMultiValueConverter
    {
        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="values">RelationshipViewModel, isInDesignerContext</param>
        /// <param name="targetType">target value type</param>
        /// <param name="parameter">optional parameter</param>
        /// <param name="culture">culture specific information</param>
        /// <returns>Converted value</returns>        
        public object? Convert(object[] values, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
        {
            // Expects the relationship view model and the designer context flag, in that order.
            if (values.Length != 2)
            {
                return Binding.DoNothing;
            }

            // A missing or read-only relationship turns the button off rather than leaving the
            // target unchanged.
            if (!(values[0] is QueryRelationshipPropertyViewModel targetRelationship) || targetRelationship.IsReadOnly)
            {
                return false;
            }

            // In the designer context the button is always off; a non-boolean flag counts as not
            // in the designer.
            if (values[1] is bool isInDesignerContext && isInDesignerContext)
            {
                return false;
            }

            if (!targetRelationship.CanExecuteAddWithCreate)
            {
                return false;
            }

            // Enabled only when at least one available target type has a parent type to create
            // under; no target types means disabled.
            foreach (QueryRelationshipAvailableTargetTypeModel availableType in targetRelationship.AvailableTargetTypes)
            {
                if (availableType.AvailableParentTypes.Count > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Convert target back to source type
        /// </summary>
        /// <param name="value">target value that should be converted</param>
        /// <param name="targetTypes">source value type</param>
        /// <param name="parameter">optional parameter</param>
        /// <param name="culture">culture specific information</param>
        /// <returns>Converted value</returns>
        public object[] ConvertBack(object? value, Type[] targetTypes, object? parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Singleton instance defined for xaml consumption
        /// </summary>
        public static readonly CreateAndAddButtonRelationshipAvailableOrInDesignerContextConverter Instance = new CreateAndAddButtonRelationshipAvailableOrInDesignerContextConverter();
    }
}
