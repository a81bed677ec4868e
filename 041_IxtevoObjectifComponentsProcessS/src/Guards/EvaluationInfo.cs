/*
 * Reads the context, property path, operator and comparison value of a guard out of its stored
 * configuration parameters and bundles them into an immutable EvaluationInfo. TryGetEvaluationInfo
 * runs its checks in a fixed order and stops at the first one that fails, leaving the out value
 * null and returning false. ElementDelayedGuard reads only PropertyPath from the result.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Common;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Guards
{
	internal class EvaluationInfo
	{
		public EvaluationInfo(IElement context, object contextObject, string selectedPath, string selectedOperator, object value)
		{
			Context = context;
			ContextObject = contextObject;
			PropertyPath = selectedPath;
			Operator = selectedOperator;
			Value = value;
		}

		public IElement Context { get; private set; }
		public object ContextObject { get; private set; }
		public string PropertyPath { get; private set; }
		public string Operator { get; private set; }
		public object Value { get; private set; }

		#region Methoden

		/// <summary>
		/// Reads the evaluation info of a guard from the parameter values of the ConfigurationType.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="contextElement">The context element.</param>
		/// <param name="guardConfiguration">The guard configuration.</param>
		/// <param name="evaluationInfo">The evaluation info read from the configuration.</param>
		/// <returns><c>true</c> if the evaluation info could be read, otherwise <c>false</c>.</returns>
		internal static bool TryGetEvaluationInfo(RiaSession session, IElement contextElement, ConfigurationType guardConfiguration, out EvaluationInfo evaluationInfo)
		{
			evaluationInfo = null;

			// Passed by ref so the helper can supply the context object; whatever it holds
			// afterwards is stored as ContextObject.
			object contextEntity = null;
			if (!StateMachineParameterDataHelper.ConfigurationContextCorrespondsToCurrentElement(session, guardConfiguration, contextElement, ref contextEntity))
			{
				return false;
			}

			// Entity
			var entityTypeParameter = guardConfiguration.Parameter.FirstOrDefault(p => p.Id == "ContextEntity");
			// Only the presence of the ContextEntity parameter is checked here; its value is not
			// used.
			if (entityTypeParameter == null)
			{
				return false;
			}

			// Navigation
			Parameter propertyPathParameter;
			// The navigation info is resolved against the context element's own element context
			// and yields the parameter that holds the property path.
			if (!StateMachineParameterDataHelper.GetConfigurationContextNavigationInfo(session, contextElement.GetElementContext(session), guardConfiguration, out propertyPathParameter))
			{
				return false;
			}

			// Property
			string propertyKey;
			if (!TryGetParameterValueAsString(propertyPathParameter, out propertyKey))
			{
				return false;
			}

			// Comparison operator
			string selectedOperator;
			if (!TryGetParameterValueAsString(guardConfiguration.Parameter.FirstOrDefault(p => p.Id == "Operation"), out selectedOperator))
			{
				return false;
			}

			// Value
			var valueParameter = guardConfiguration.Parameter.FirstOrDefault(p => p.Id == "Value");

			// A missing Value parameter yields string.Empty rather than null.
			evaluationInfo = new EvaluationInfo(contextElement, contextEntity, propertyKey, selectedOperator, valueParameter != null ? valueParameter.Value : string.Empty);
			return true;
		}

		private static bool TryGetParameterValueAsString(Parameter parameter, out string value)
		{
			value = null;

			if (parameter == null)
			{
				return false;
			}

			// The as-cast turns a value that is not a string into null, so it fails in the same
			// way as an empty or whitespace-only string.
			value = parameter.Value as string;
			return !string.IsNullOrWhiteSpace(value);
		}

		#endregion
	}
}
