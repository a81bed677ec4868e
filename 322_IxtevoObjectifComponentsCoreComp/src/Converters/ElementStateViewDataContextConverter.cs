/*
 * Finds the state view model for an element's current state. Given a CurrentElementStateViewModel
 * and a flag, it walks the states of every state machine available in the active workspace context
 * and returns the first state whose entity id matches the current state id, ignoring version.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreXaml.Converters
{
    public class ElementStateViewDataContextConverter : IMultiValueConverter
    {
        public static ElementStateViewDataContextConverter Instance = new ElementStateViewDataContextConverter();

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Anything but exactly two values, or a missing current state id, yields UnsetValue so
            // the binding uses its fallback; a state id with no matching state yields null
            // instead.
            if (values.Length != 2)
                return DependencyProperty.UnsetValue;
            // The second value is only cast when it is a bool.
            if (!(values[0] is CurrentElementStateViewModel) && values[1] is bool && (bool) values[1])
                return DependencyProperty.UnsetValue;
            // With the flag false, a non-matching first value gets this far, becomes null and is
            // stopped by the next check.
            var vm = values[0] as CurrentElementStateViewModel;
            if (vm?.CurrentStateId == null)
                return DependencyProperty.UnsetValue;
            // Cast requires every returned item to be an AvailableStateMachineViewModel.
            return WorkspaceService.Instance.GetAvailableStateMachinesForActiveContext().Cast<AvailableStateMachineViewModel>()
                .SelectMany(cur => cur.States).FirstOrDefault(state => vm.CurrentStateId.EqualsIgnoreVersion(state.EntityId));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
