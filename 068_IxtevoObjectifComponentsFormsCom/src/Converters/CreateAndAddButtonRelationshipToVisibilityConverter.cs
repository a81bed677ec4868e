using System;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.FormsComponent.FormsViewModels;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
    /// <summary>
    /// Mutivalue converter to change visibility of created button based on current context
    /// </summary>
    public class CreateAndAddButtonRelationshipToVisibilityConverter : IMultiValueConverter
    {
        /// <summary>
        /// Convert
        /// </summary>
        /// <param name="values">IsInDesignerContext, IsFromCreatableListReference, IsInPreview, AddCommand and RelationshipViewModel</param>
        /// <param name="targetType">target value type</param>
        /// <param name="parameter">optional parameter</param>
        /// <param name="culture">culture specific information</param>
        /// <returns>Converted value</returns>        
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Values in order: designer context flag, creatable list reference flag, preview flag,
            // add command flag and relationship view model.
            if (values.Length != 5)
            {
                return Binding.DoNothing;
            }

            bool isInDesignerContext;

            if (values[0] is bool)
            {
                isInDesignerContext = (bool)values[0];
            }
            else
            {
                // A non-boolean flag in the first three positions returns false, not a Visibility
                // value.
                return false;
            }

            bool isFromCreatableListReference;

            if (values[1] is bool)
            {
                isFromCreatableListReference = (bool)values[1];
            }
            else
            {
                return false;
            }

            // For creatable list references only the designer context matters; the preview, add
            // command and relationship values are not read.
            if (isFromCreatableListReference)
            {
                return isInDesignerContext ? Visibility.Visible : Visibility.Collapsed;
            }
            
            bool isInPreview;

            if (values[2] is bool)
            {
                isInPreview = (bool)values[2];
            }
            else
            {
                return false;
            }

            // Outside the designer, or inside it while previewing, the button stays hidden.
            if (!isInDesignerContext || isInPreview)
            {
                return Visibility.Collapsed;
            }

            bool addCommand;

            if (values[3] is bool)
            {
                addCommand = (bool)values[3];
            }
            else
            {
                return Visibility.Collapsed;
            }

            // When the add command flag is set the button stays hidden.
            if (addCommand)
            {
                return Visibility.Collapsed;
            }

            if (!(values[4] is QueryRelationshipPropertyViewModel targetRelationship) || !targetRelationship.CanExecuteAddWithCreate)
            {
                return Visibility.Collapsed;
            }

            return Visibility.Visible;
        }

        /// <summary>
        /// Convert target back to source type
        /// </summary>
        /// <param name="value">target value that should be converted</param>
        /// <param name="targetTypes">source value type</param>
        /// <param name="parameter">optional parameter</param>
        /// <param name="culture">culture specific information</param>
        /// <returns>Converted value</returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Singleton instance defined for xaml consumption
        /// </summary>
        public static readonly CreateAndAddButtonRelationshipToVisibilityConverter Instance = new CreateAndAddButtonRelationshipToVisibilityConverter();
    }
}
