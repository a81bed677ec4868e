/*
 * Filters the bound requirements (values[0]) down to those whose current state id matches the
 * EntityId of the state in values[1]. The ids are compared with EqualsIgnoreVersion. A null, unset
 * or wrongly typed input leaves the target unchanged via Binding.DoNothing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Converter
{
    /// <summary>
    /// Converter for <see cref="UserStoryBoardRealizeRequirementViewModel"/>, which converts 
    /// the assigned requirements into the background requirements <see cref="UserStoryBoardStateViewModel"/>
    /// </summary>
    public class RequirementsToFilteredRequirementsConverter : IMultiValueConverter
    {
        public static RequirementsToFilteredRequirementsConverter Instance = new RequirementsToFilteredRequirementsConverter();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Any null or DependencyProperty.UnsetValue slot stops the conversion before casting.
            if (values.Any(v => v == null || v == DependencyProperty.UnsetValue))
            {
                return Binding.DoNothing;
            }

            // Only the first two values are read; extra values are ignored.
            var allRequirements = values[0] as IEnumerable<UserStoryBoardRealizeRequirementViewModel>;
            var backgroundState = values[1] as UserStoryBoardStateViewModel;

            if (allRequirements == null || backgroundState == null)
            {
                return Binding.DoNothing;
            }

            // The result is a deferred LINQ query, evaluated each time the binding target
            // enumerates it. It does not raise change notifications when the source collection
            // changes.
            return allRequirements.Where(req => req.RequirementCurrentStateId.EqualsIgnoreVersion(backgroundState.EntityId));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
