/*
 * Decides whether an IsLocal checkbox is enabled from four bound values, in this order: a
 * stereotype detail view model, a property-type id, an override id and an override's local flag.
 * The checkbox is enabled only for a global stereotype that has no property-type id. In that case
 * it is enabled when no override exists, or when the override's flag is true. Any other shape of
 * input, or any exception along the way, yields false.
 */
using System;
using System.Windows.Data;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceXaml.Converters
{
    /// <summary>
    /// Calculates the enabled state of Local Properties "IsLocal" checkbox and
    /// Inverse Reference Properties "IsLocal" checkbox.
    /// </summary>
    public class IsLocalPropertyTypeCheckBoxToEnabledConverter : IMultiValueConverter
    {
        /// <summary>
        /// Singleton instance.
        /// </summary>
        public static IsLocalPropertyTypeCheckBoxToEnabledConverter Instance = new IsLocalPropertyTypeCheckBoxToEnabledConverter();

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Exactly four bindings are required; fewer or more disable the checkbox rather than
            // throwing.
            if (values == null || values.Length != 4)
            {
                return false;
            }

            try
            {
                StereoTypeDetailViewModel stereoType = values[0] as StereoTypeDetailViewModel;
                if (stereoType == null || !stereoType.IsGlobal)
                {
                    return false;
                }

                // A non-null EntityId here disables the box. Because of the as cast, a value of
                // another type counts as absent.
                EntityId propertyTypeId = values[1] as EntityId;
                if (propertyTypeId != null)
                {
                    return false;
                }

                EntityId overrideId = values[2] as EntityId;
                if (overrideId == null)
                {
                    return stereoType.IsGlobal;
                }

                // Unboxing throws if the fourth value is null or not a bool; the catch below turns
                // that into false.
                bool overrideLocalState = (bool)values[3];
                return stereoType.IsGlobal && overrideLocalState;
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// <inheritdoc />
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
