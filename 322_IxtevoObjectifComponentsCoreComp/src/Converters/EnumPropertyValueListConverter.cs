/*
 * Builds the list of named enum values that a property of an element, or of an element state, may
 * take, for a WPF multi-binding. values[0] is the view model and values[1] is the property type
 * id. The code finds the stereotype whose id matches the view model's StereoTypeId, locates the
 * property type with that id, and returns its enum values in Position order. Any missing link in
 * that chain yields null.
 */
using System;
using System.Linq;
using System.Windows.Data;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    public class EnumPropertyValueListConverter : IMultiValueConverter
    {
        public static EnumPropertyValueListConverter Instance = new EnumPropertyValueListConverter();

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The binding must supply exactly two non-null values; anything else yields null
            // instead of throwing.
            if (values.Count() != 2 || values[0] == null || values[1] == null)
            {
                return (null);
            }

            string propertyTypeId = values[1].ToString();

            if (values[0] is ElementViewModel)
            {
                ElementViewModel elementViewModel = values[0] as ElementViewModel;
                // The stereotype in use is found by matching ids against AvailableStereoTypes, so
                // an id with no match returns null.
                ElementStereoTypeViewModel elementStereoType = elementViewModel.AvailableStereoTypes.FirstOrDefault(s => s.EntityId.Id == elementViewModel.StereoTypeId.Id);
                
                if (elementStereoType == null)
                {
                    return null;
                }

                PropertyTypeViewModel propertyType = elementStereoType.PropertyTypes.FirstOrDefault(p => p.EntityId.Id == propertyTypeId);

                if (propertyType == null || propertyType.EnumPropertyType == null)
                {
                    return null;
                }

                // The result is a lazy ordered sequence and is evaluated when the bound control
                // enumerates it. Values with an empty or null Name are dropped, so position 1
                // "High", position 0 "" and position 2 "Low" give just High, Low.
                return propertyType.EnumPropertyType.Values.Where(e => !string.IsNullOrEmpty(e.Name))
                                                           .OrderBy(p => p.Position);
            }

            if (values[0] is ElementStateViewModel)
            {
                ElementStateViewModel elementStateViewModel = values[0] as ElementStateViewModel;
                // st is true when no available stereotype matches. For a state, the match is only
                // checked; the property type is looked up in
                // PropertyTypesFromAvailableStereotypes, not in that stereotype.
                bool st = elementStateViewModel.AvailableStereoTypes.FirstOrDefault(s => s.EntityId.Id == elementStateViewModel.StereoTypeId.Id) == null;
                if (st)
                {
                    return null;
                }

                PropertyTypeViewModel propertyType = elementStateViewModel.PropertyTypesFromAvailableStereotypes.FirstOrDefault(p => p.EntityId.Id == propertyTypeId);

                if (propertyType == null || propertyType.EnumPropertyType == null)
                {
                    return null;
                }

                return propertyType.EnumPropertyType.Values.Where(e => !string.IsNullOrEmpty(e.Name))
                                                           .OrderBy(p => p.Position);
            }

            // Any other type in values[0] yields null.
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
