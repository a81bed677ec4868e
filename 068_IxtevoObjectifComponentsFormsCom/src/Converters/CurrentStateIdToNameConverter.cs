/*
 * Resolves the display name of a state. A string given as the second binding value is returned as
 * it is. Otherwise the state id in the first value is looked up among the states of the machines
 * available for the active workspace context, and that state's Name is returned.
 */
using System;
using System.Linq;
using System.Windows.Data;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsXaml.Converters
{
	public class CurrentStateIdToNameConverter : IMultiValueConverter
	{
		#region IMultiValueConverter Implementation

		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (values.Length != 2)
			{
				return Binding.DoNothing;
			}

			EntityId currentStateId = values[0] as EntityId;

			if (values[1] is string property)
			{
				return property;
			}

			// With no string override and no id, or when no state matches, the target keeps its
			// current value.
			if (currentStateId == null)
			{
				return Binding.DoNothing;
			}

			StateViewModel matchingState = WorkspaceService.Instance.GetAvailableStateMachinesForActiveContext()
											   .Cast<AvailableStateMachineViewModel>()
											   .SelectMany<AvailableStateMachineViewModel, StateViewModel>(cur => cur.States)
											   .FirstOrDefault(state => currentStateId.EqualsIgnoreVersion(state.EntityId));

			if (matchingState == null)
			{
				return Binding.DoNothing;
			}

			return matchingState.Name;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotImplementedException();
		}
		#endregion

		#region Static Members

		public static CurrentStateIdToNameConverter Instance = new CurrentStateIdToNameConverter();

		#endregion
	}
}
