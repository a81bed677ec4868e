/*
 * Resolves a parameter model inside a ProcessConfigurationTypeModel from a pipe-separated Id path
 * passed as the converter parameter. The first Id is matched against the static parameter list and
 * then the input parameters. Further Ids descend through each static parameter's selected value.
 * Conversion is one-way, and the converter is used through a single shared instance.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewModels;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineXaml.Resources.Configuration
{
    public class DataContextConverter : IValueConverter
    {
        /// <summary>
        /// The constructor is private, so this field is the way to obtain the converter.
        /// </summary>
        public static DataContextConverter Instance = new DataContextConverter();

        private DataContextConverter()
        {
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ProcessConfigurationTypeModel && parameter is string)
            {
                var parameterString = parameter as string;
                var parameterIds = parameterString.Split('|');
                if (parameterIds.Any())
                {
                    var processConfigurationTypeModel = value as ProcessConfigurationTypeModel;
                    var staticParameterListModel = processConfigurationTypeModel.StaticParameterList.FirstOrDefault(p => p.Id == parameterIds[0]);
                    var inputParameterModel = processConfigurationTypeModel.InputParameter.FirstOrDefault(p => p.Id == parameterIds[0]);
                    if (staticParameterListModel != null)
                    {
                        // For "A|B|C": A is found in StaticParameterList, and B is sought in
                        // A.SelectedValue.SubParameter. If B is not there, the matching
                        // SubInputParameter (or null) is returned at once and C is ignored.
                        for (var i = 1; i < parameterIds.Count(); i++)
                        {
                            // A static parameter with no selection cannot be descended into, so
                            // the path resolves to nothing.
                            if (staticParameterListModel.SelectedValue == null)
                            {
                                return null;
                            }

                            var staticParameterList = staticParameterListModel.SelectedValue.SubParameter.FirstOrDefault(p => p.Id == parameterIds[i]);
                            if (staticParameterList == null)
                            {
                                return staticParameterListModel.SelectedValue.SubInputParameter.FirstOrDefault(p => p.Id == parameterIds[i]);
                            }
                            staticParameterListModel = staticParameterList;
                        }
                        // With a single Id, the loop does not run and the top-level static
                        // parameter itself is returned.
                        return staticParameterListModel;
                    }
                    // Input parameters are reached only when the first Id names no static
                    // parameter, and nested Ids are not followed for them.
                    if (inputParameterModel != null)
                    {
                        return inputParameterModel;
                    }
                }
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only source-to-target binding is supported.
            throw new NotSupportedException();
        }
    }
}
