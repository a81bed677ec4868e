/*
 * Decides whether a context element can be selected for an execution kind. It is allowed whenever
 * the workspace has an active organization, and otherwise for every kind except COTSRuntime and
 * Executable.
 */
using System;
using System.Windows.Data;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryXaml.Resources.Converter
{
    public class ExecutionKindToContextElementIsSelectableConverter : IValueConverter
    {
        public static ExecutionKindToContextElementIsSelectableConverter Instance = new ExecutionKindToContextElementIsSelectableConverter();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is ExecutionKind)
            {
                var executionKind = (ExecutionKind)value;
                // The active organization is looked up on every conversion, so a change shows only
                // when the binding evaluates again.
                var isOrganization = (WorkspaceService.GetActiveOrganization() != null);
                // Selecting context element is allowed if organization is selected
                // or if the execution kind is neither COTS runtime nor Client executable.
                return (isOrganization || executionKind != ExecutionKind.COTSRuntime
                                                    && executionKind != ExecutionKind.Executable);
            }
            // Values of any other type, including null, are never selectable.
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
