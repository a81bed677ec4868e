/*
 * Turns a process configuration model and a string id into the matching input parameter, for
 * one-way bindings and direct calls through the shared Instance.
 */
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels;
using System;
using System.Linq;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Resources.Configuration
{
    public class InputDataContextConverter : IValueConverter
    {
        /// <summary>
        /// Single shared instance; the private constructor keeps other code from creating more.
        /// </summary>
        public static InputDataContextConverter Instance = new InputDataContextConverter();

        private InputDataContextConverter() { }

        /// <summary>
        /// Returns the first InputParameter whose Id equals parameter; returns null when value is
        /// not a ProcessConfigurationTypeModel, parameter is not a non-empty string, or no id
        /// matches.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if(value is ProcessConfigurationTypeModel && parameter is string)
            {
                string parameterIdString = parameter as string;
                if(!string.IsNullOrEmpty(parameterIdString))
                {
                    return (value as ProcessConfigurationTypeModel).InputParameter.FirstOrDefault(p => p.Id == parameterIdString);
                }
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way conversion is supported; a binding that writes back would throw here.
            throw new NotSupportedException();
        }
    }
}
