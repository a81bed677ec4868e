/*
 * Implements a state machine action that copies one property value of the context element's entity
 * into another property of that same entity. GetAction describes the configuration offered to the
 * editor: a context-entity parameter whose sub-parameters pick the source and target property,
 * with the candidate properties filtered by CanRead and CanWrite. ExecuteAction reads that stored
 * configuration, checks that it applies to the current element, then loads the entity, reads the
 * source value and writes it to the target.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Common;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Guards;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Actions
{
	public class CopyPropertyAction : BaseAction
	{
		private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(CopyPropertyAction));

		private const string PARAMETER_CONTEXT_ENTITY = "ContextEntity";
		private const string PARAMETER_SOURCE_PROPERTY = "SourceProperty";
		private const string PARAMETER_TARGET_PROPERTY = "TargetProperty";

		public override string Name
		{
			get
			{
				return "CopyPropertyAction";
			}
		}

		/// <summary>
		/// The action is accepted for any state machine and any set of context stereotypes.
		/// </summary>
		public override bool IsValid(IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
		{
			return true;
		}

		public override ViewData GetAction(RiaSession session, IStateMachine stateMachine)
		{
			var config = new ProcessConfigurationTypeData
			{
				Id = Name,
				FullTypeName = GetType().FullName,
				AllowMultiple = true,

				StaticParameterList = new ViewDataCollection<StaticParameterListData>(),
				InputParameter = new ViewDataCollection<InputParameterData>(),
				SupportedInvokeTypes = SupportedInvokeTypes.ToList()
			};

			try
			{
				// CanRead and CanWrite are passed as filters, so only properties they accept
				// appear as source and target choices.
				StaticParameterListData contextEntitiesParameterList = PropertyHelper.GetContextEntitiesWithSourceAndTargetProperties(session, stateMachine,
					ConfigurationParameterValueKind.All, true, CanRead, CanWrite, PARAMETER_CONTEXT_ENTITY, PARAMETER_SOURCE_PROPERTY, PARAMETER_TARGET_PROPERTY);
				config.StaticParameterList.Add(contextEntitiesParameterList);
			}
			catch (Exception)
			{
				// If building the property list throws, the configuration is still returned, just
				// without the context-entity parameter list.
				return config;
			}

			return config;
		}

		internal static bool CanRead(PropertyInfo propertyInfo)
		{
			QueryAccessRestrictionAttribute queryRestriction = QueryAccessRestrictionAttribute.GetFromType(propertyInfo);
			// A property is a source candidate only if it has a getter and is not marked with a
			// NoAccess query restriction.
			return propertyInfo.CanRead && ((queryRestriction == null) || queryRestriction.QueryAccessRestrictionKind != (int) QueryAccessRestrictionKind.NoAccess);
		}

		internal static bool CanWrite(PropertyInfo propertyInfo)
		{
			ConfigurationParameterValueKind propertyType;
			// Properties whose type is not simple pass the target filter without any further
			// check.
			if (!PropertyHelper.IsSimplePropertyType(propertyInfo, out propertyType))
				return true;

			var queryRestriction = QueryAccessRestrictionAttribute.GetFromType(propertyInfo);
			return propertyInfo.CanWrite && (queryRestriction == null || queryRestriction.QueryAccessRestrictionKind == QueryAccessRestrictionKind.ReadOnly);
		}

		public override void ExecuteAction(RiaSession session, IElement contextElement, ITransitionType transition, IStateMachineAction actionEntity,
			ConfigurationType actionConfiguration, InvokeType invokeType)
		{
			// Each early return below ends the action silently when the configuration is
			// incomplete or does not apply.
			if (contextElement == null)
				return;

			var contextIdParam = actionConfiguration.Parameter.FirstOrDefault(p => p.Id == PARAMETER_CONTEXT_ENTITY);
			if (contextIdParam == null)
				return;

			// The configured context entity must match the current element, so the copy runs only
			// for elements of the configured kind.
			if (!StateMachineParameterDataHelper.ConfigurationContextCorrespondsToCurrentElement(session, contextIdParam, contextElement))
				return;

			// Source and target are looked up as sub-parameters of the context parameter, so each
			// property pair belongs to its context entity.
			var sourcePropertyParam = contextIdParam.SubParameter.FirstOrDefault(p => p.Id == PARAMETER_SOURCE_PROPERTY);
			var targetPropertyParam = contextIdParam.SubParameter.FirstOrDefault(p => p.Id == PARAMETER_TARGET_PROPERTY);

			if (sourcePropertyParam == null || targetPropertyParam == null)
				return;

			try
			{
				var entity = EntityService.QueryEntity(session, EntityService.GetEntityId(session, contextElement));
				var sourceProperty = (string) sourcePropertyParam.Value;
				var targetProperty = (string) targetPropertyParam.Value;

				// When the source value cannot be read, an empty string is written to the target
				// instead.
				if (!PropertyReader.TryGetPropertyValue(session, entity, sourceProperty, out object value))
				{
					value = string.Empty;
				}

				PropertyWriter.SetPropertyValue(session, entity, targetProperty, value, null);
			}
			catch (Exception)
			{
				// Exceptions from loading, reading or writing are caught here and are not rethrown
				// to the transition.
				return;
			}
		}
	}
}
