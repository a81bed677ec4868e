/*
 * Defines a process state machine guard that compares how many days a date property of the context
 * entity lies in the past with a configured number. GetGuard declares the configurable parameters:
 * context property, comparison operator, delay and day unit. Evaluate reads the stored values back
 * by the same ids, resolves the property path through EvaluationInfo and PropertyReader, counts
 * calendar days or weekdays up to today and applies the operator. IsValid decides where the guard
 * may be offered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Guards
{
	/// <summary>
	/// Bedingung, die auswertet, ob ein Datum eines Elements n Tage zurückliegt.
	/// </summary>
	public class ElementDelayedGuard : IGuard
	{
		/// <summary>
		/// Parameter ids are shared between GetGuard, which declares them, and Evaluate, which
		/// looks them up in the stored configuration, so renaming one breaks the lookup;
		/// EvaluationInfo also reads the operation under the literal "Operation".
		/// </summary>
		internal const string PARAMETER_DELAY = "Delay";
		internal const string PARAMETER_OPERATION = "Operation";

		internal const string PARAMETER_DAY_UNIT = "DayUnit";
		/// <summary>
		/// Each unit value serves as both display name and stored value; Evaluate checks only for
		/// the calendar-days value, so any other stored unit is counted as working days.
		/// </summary>
		internal const string PARAMETERVALUE_DAY_UNIT_WorkingDays = "ElementDelayedGuard_DayUnit_WorkingDays";
		internal const string PARAMETERVALUE_DAY_UNIT_CalendarDays = "ElementDelayedGuard_DayUnit_CalendarDays";

		/// <summary>
		/// The name of the guard.
		/// </summary>
		public virtual string Name
		{
			get
			{
				// Uses the runtime type, so a subclass reports its own name; GetGuard stores this
				// as the configuration type id.
				return GetType().Name;
			}
		}

		/// <summary>
		/// Determines whether the guard can be used for the state machine.
		/// </summary>
		public bool IsValid(RiaSession session, IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
		{
			// The guard is offered only when the state machine's element context is a Project and
			// no context stereotype is or derives from Activity.
			if (!(stateMachine.GetElementContext() is Project))
			{
				return false;
			}

			return !contextStereoTypes.Any(s => s.IsStereotypeOrSubStereotypeOf("Activity"));
		}

		public ViewData GetGuard(RiaSession session, IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
		{
			// The id is Name and FullTypeName records the concrete type; the parameters are
			// appended below in the order context, operator, delay, unit.
			var ct = new ProcessConfigurationTypeData
			{
				Id = Name,
				FullTypeName = GetType().FullName,
				AllowMultiple = true,
				StaticParameterList = new ViewDataCollection<StaticParameterListData>(),
				InputParameter = new ViewDataCollection<InputParameterData>()
			};

			// Parameter: Kontext
			var kontext = PropertyHelper.GetContextEntitiesWithProperties(session, stateMachine, ConfigurationParameterValueKind.ContextElement, false, null,
			                                                              "ContextEntity", "Property");
			ct.StaticParameterList.Add(kontext);

			// Parameter: Vergleichsart
			var operations = new StaticParameterListData {Id = PARAMETER_OPERATION, StaticParameterListValues = new ViewDataCollection<ParameterListValueData>()};
			operations.StaticParameterListValues.Add(new ParameterListValueData {DisplayName = "=", Value = "="});
			operations.StaticParameterListValues.Add(new ParameterListValueData {DisplayName = ">", Value = ">"});
			operations.StaticParameterListValues.Add(new ParameterListValueData {DisplayName = ">=", Value = ">="});
			operations.StaticParameterListValues.Add(new ParameterListValueData {DisplayName = "<", Value = "<"});
			operations.StaticParameterListValues.Add(new ParameterListValueData {DisplayName = "<=", Value = "<="});
			ct.StaticParameterList.Add(operations);

			// Parameter: Vergleichswert
			var value = new InputParameterData {Type = InputParameterType.Number, Id = PARAMETER_DELAY, Value = 0};
			ct.InputParameter.Add(value);

			// Parameter: Einheit
			var dayUnits = new StaticParameterListData {Id = PARAMETER_DAY_UNIT, StaticParameterListValues = new ViewDataCollection<ParameterListValueData>()};
			dayUnits.StaticParameterListValues.Add(new ParameterListValueData {DisplayName = PARAMETERVALUE_DAY_UNIT_WorkingDays, Value = PARAMETERVALUE_DAY_UNIT_WorkingDays});
			dayUnits.StaticParameterListValues.Add(new ParameterListValueData {DisplayName = PARAMETERVALUE_DAY_UNIT_CalendarDays, Value = PARAMETERVALUE_DAY_UNIT_CalendarDays});
			ct.StaticParameterList.Add(dayUnits);

			return ct;
		}

		/// <summary>
		/// Evaluates the guard.
		/// </summary>
		public bool Evaluate(RiaSession session, IElement contextElement, ConfigurationType guardConfiguration)
		{
			if (contextElement == null)
			{
				return false;
			}

			// The entity is loaded before the parameter checks and later serves as the root for
			// the configured property path.
			var contextEntity = session.QueryEntity(session.GetEntityId(contextElement));
			var delayParameter = guardConfiguration.Parameter.FirstOrDefault(p => p.Id == PARAMETER_DELAY);
			if (delayParameter == null)
			{
				return false;
			}
			var operationParameter = guardConfiguration.Parameter.FirstOrDefault(p => p.Id == PARAMETER_OPERATION);
			if (operationParameter == null)
			{
				return false;
			}
			var dayParameter = guardConfiguration.Parameter.FirstOrDefault(p => p.Id == PARAMETER_DAY_UNIT);
			if (dayParameter == null)
			{
				return false;
			}

			try
			{
				int delayValue;
				// A delay that does not parse as an integer makes the guard pass rather than fail.
				if (!int.TryParse(delayParameter.Value.ToString(), out delayValue))
				{
					return true;
				}
				var operation = (string) operationParameter.Value;
				var dayUnit = (string) dayParameter.Value;

				EvaluationInfo info;
				// EvaluationInfo supplies the property path; if the configured context does not
				// fit this element, or the path or operator is missing or blank, the guard passes.
				if (!EvaluationInfo.TryGetEvaluationInfo(session, contextElement, guardConfiguration, out info))
				{
					return true;
				}

				// A failed read is treated like an empty value, and the nullable cast below also
				// turns any value that is not a DateTime into null.
				var success = PropertyReader.TryGetPropertyValue(session, contextEntity, info.PropertyPath, out _, out var propertyValueObject);
				if (!success)
				{
					propertyValueObject = null;
				}

				var propertyValue = propertyValueObject as DateTime?;
				if (propertyValue == null)
				{
					// Without a date, < and <= always hold, = and >= hold only for a delay of 0,
					// and > never holds; for example, operator = with delay 2 gives false.
					return operation == "<" || operation == "<=" || (delayValue == 0 && (operation == "=" || operation == ">="));
				}

				var dayDifference = 0;
				// Both sides are reduced to local dates, so the time of day never affects the
				// count.
				var currentDay = DateTime.Now.Date;
				if (dayUnit == PARAMETERVALUE_DAY_UNIT_CalendarDays)
				{
					// Calendar days: a date three days before today gives 3, and a date two days
					// ahead gives -2.
					dayDifference = (currentDay - propertyValue.Value.Date).Days;
				}
				else
				{
					// Business Days
					if (propertyValue.Value.Date < currentDay)
					{
						// 0 + for each day before today: if day is not in weekend: +1 day
						var day = propertyValue.Value.Date;
						// Counts weekdays from the date up to but excluding today; with a Friday
						// date and today a Monday, only Friday counts, giving 1.
						while (day.Date < currentDay)
						{
							if (day.DayOfWeek != DayOfWeek.Saturday && day.DayOfWeek != DayOfWeek.Sunday)
							{
								dayDifference++;
							}

							day = day.AddDays(1).Date;
						}
					}
					else
					{
						var day = propertyValue.Value.Date;
						// For future dates, counts weekdays from the date down to but excluding
						// today as negatives; with a Monday date and today the previous Friday,
						// Monday counts and Sunday and Saturday are skipped, giving -1, and a date
						// equal to today gives 0.
						while (day.Date > currentDay)
						{
							if (day.DayOfWeek != DayOfWeek.Saturday && day.DayOfWeek != DayOfWeek.Sunday)
							{
								dayDifference--;
							}

							day = day.AddDays(-1);
						}
					}
				}

				// Compares the day difference with the delay; for example, >= with delay 5 holds
				// once the date is at least five counted days in the past. An operator outside
				// this list, or any exception above, falls through to return true.
				switch (operation)
				{
					case "=":
						return dayDifference == delayValue;
					case "<":
						return dayDifference < delayValue;
					case "<=":
						return dayDifference <= delayValue;
					case ">":
						return dayDifference > delayValue;
					case ">=":
						return dayDifference >= delayValue;
				}
			}
			catch (Exception)
			{
			}

			return true;
		}

		public virtual string ErrorMessage
		{
			get
			{
				return "_MESSAGE_|ProcessStateMachine_Exceptions_ElementDelayedGuard_DelayConditionNotFulfilled";
			}
		}
	}
}
