/*
 * Lets a state machine action run a chosen extension. GetAction lists the extensions available for
 * the machine's stereotypes and context as choices keyed by UUID string. OnSaveAction resolves
 * that UUID to an Extension entity stored on the action, and OnLoadAction writes the stored
 * extension's UUID back into the configuration XML. ExecuteAction prefers the stored extension,
 * falls back to a UUID lookup, and runs it through an extension service command. It is skipped
 * with a warning when the endpoint has no extension server, and the action is valid only in a
 * Project context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Actions
{
	public class RunExtensionAction : BaseAction
	{
		private static readonly ILog _logger = LogManager.GetLogger(typeof(RunExtensionAction));
		/// <summary>
		/// Id of the configuration parameter that holds the extension UUID as a string;
		/// configuration, save, load and execution all look it up by this id.
		/// </summary>
		private const string PARAMETER_EXTENSION_TO_EXECUTE = "ExtensionToExecute";

		public override string Name
		{
			get { return "RunExtensionAction"; }
		}

		public override bool DispatchToOnBeforeOperationCompletedEventIfEntryOrStateAction
		{
			get { return true; }
		}

		public override ViewData GetAction(RiaSession session, IStateMachine stateMachine)
		{
			// Collects the stereotype of every behaviour so that extensions are queried for all
			// stereotypes the machine covers.
			var stereoTypes = stateMachine.StereoTypeBehaviours.Select(behaviour => behaviour.StereoType).ToList();
			var availableExtensions = GetAvailableExtensions(session, stereoTypes, stateMachine.GetElementContext(session))
				.ToList();
			// Each extension becomes one choice that shows its name and stores its UUID string,
			// which is what the lookups by UUID later compare against.
			var parameter = new StaticParameterListData
			{
				Id = PARAMETER_EXTENSION_TO_EXECUTE,
				StaticParameterListValues = new ViewDataCollection<ParameterListValueData>
					(availableExtensions.Select(e => new ParameterListValueData
						{
							DisplayName = e.Name,
							Value = e.Uuid.ToString()
						})
						.ToList())
			};

			return new ProcessConfigurationTypeData
			{
				Id = Name,
				FullTypeName = GetType().FullName,
				AllowMultiple = true,
				StaticParameterList = new ViewDataCollection<StaticParameterListData>(new List<StaticParameterListData> { parameter }),
				InputParameter = new ViewDataCollection<InputParameterData>(),
				SupportedInvokeTypes = SupportedInvokeTypes.ToList()
			};
		}

		/// <summary>
		/// Queries the extension service with no filters; a missing result or list yields an empty
		/// sequence. Otherwise each hit is loaded as an Extension, lazily, when the sequence is
		/// enumerated.
		/// </summary>
		private IEnumerable<Extension> GetAvailableExtensions(RiaSession session, IEnumerable<IStereoType> stereoTypes, IElement context)
		{
			var svdcStereotype = session.QueryViewDataCollection<StereoTypeViewData>(stereoTypes);

			var availableExtensionsViewData = session
				.ExecuteCommand("Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.ExtensionService",
					"QueryAvailableExtensions", context, svdcStereotype.Items, Enumerable.Empty<Filter>())
				as AvailableExtensionsViewData;

			if (availableExtensionsViewData == null || availableExtensionsViewData.AvailableExtensions == null)
			{
				return Enumerable.Empty<Extension>();
			}

			return availableExtensionsViewData.AvailableExtensions.Items.Select(e => session
				.QueryEntity<Extension>(e.EntityId));
		}

		public override void ExecuteAction(RiaSession session, IElement contextElement, ITransitionType transition, IStateMachineAction actionEntity, ConfigurationType actionConfiguration, InvokeType invokeType)
		{
			var extensionToExecute = GetExtensionToExecute(session, contextElement, actionEntity, actionConfiguration);

			// This check runs before the null check, so with the extension server disabled even an
			// unresolved extension only logs a warning.
			if (!CurrentEndpoint.IsExtensionServerEnabled)
			{
				_logger.Warn("Extension '" + (extensionToExecute != null ? extensionToExecute.Name : string.Empty) + "' not executed. Extension server is not enabled for current endpoint.");
				return;
			}

			if (extensionToExecute == null)
			{
				throw new InvalidOperationException("The extension to be executed could not be found. It might be deleted. Please check the state actions.");
			}

			// The extension is passed by entity id as the command context, and the context element
			// is reloaded as an entity to be the command target.
			var context = new EntityContextViewData { EntityId = session.GetEntityId(extensionToExecute) };

			var entity = session.QueryEntity(session.GetEntityId(contextElement));
			try
			{
				session.ExecuteCommand("Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.ExtensionService",
					"RunExtension", entity, new[] { context }, Enumerable.Empty<Filter>());
			}
			catch (System.Net.WebException ex)
			{
				// A connection failure is logged with the original exception, then rethrown as a
				// new WebException carrying only a message key and the extension name; other
				// exceptions propagate unchanged.
				_logger.Error(string.Format("_MESSAGE_|ConnectionToExtensionServerCannotBeEstablished|{0}", extensionToExecute.Name), ex);
				throw new System.Net.WebException(string.Format("_MESSAGE_|ConnectionToExtensionServerCannotBeEstablished|{0}", extensionToExecute.Name));
			}
		}

		/// <summary>
		/// Returns null when there is no context element or the parameter is missing or not a
		/// string. A stored Extension reference wins; otherwise the UUID is matched among the
		/// extensions available for the element's own stereotype and context.
		/// </summary>
		private Extension GetExtensionToExecute(RiaSession session, IElement contextElement, IStateMachineAction actionEntity,
			ConfigurationType actionConfiguration)
		{
			if (contextElement == null)
			{
				return null;
			}

			var parameter = actionConfiguration.Parameter
				.FirstOrDefault(p => p.Id == PARAMETER_EXTENSION_TO_EXECUTE);

			if (parameter == null || !(parameter.Value is string))
			{
				return null;
			}

			if (actionEntity.Extension != null)
			{
				return actionEntity.Extension;
			}

			var extensionUuid = parameter.Value.ToString();
			return GetAvailableExtensions(session, new[] { contextElement.StereoType }, contextElement.GetElementContext(session))
				.FirstOrDefault(e => e.Uuid.ToString().Equals(extensionUuid));
		}

		/// <summary>
		/// On save, the UUID from the deserialized XML configuration is resolved to an entity and
		/// stored as the action's Extension, so execution can use the reference directly.
		/// </summary>
		public override void OnSaveAction(RiaSession session, IStateMachineAction stateMachineAction)
		{
			if (stateMachineAction == null)
			{
				return;
			}

			var parameter = ConfigurationType.DeserializeFromXml(stateMachineAction.XmlConfiguration).Parameter
				.FirstOrDefault(p => p.Id == PARAMETER_EXTENSION_TO_EXECUTE);

			if (parameter == null || !(parameter.Value is string))
			{
				return;
			}

			var extensionUuid = parameter.Value.ToString();
			var extension = LocateElementsServices.GetEntityByUuid<Extension>(session, extensionUuid);

			stateMachineAction.Extension = extension;
		}

		/// <summary>
		/// On load, the parameter's UUID is replaced by the stored extension's UUID and the
		/// configuration is reserialized into the view data; nothing changes without a stored
		/// extension or a string parameter.
		/// </summary>
		public override void OnLoadAction(RiaSession session, ProcessActionViewData resultViewData, IStateMachineAction stateMachineAction)
		{
			if (stateMachineAction == null || stateMachineAction.Extension == null)
			{
				return;
			}

			var configuration = ConfigurationType.DeserializeFromXml(stateMachineAction.XmlConfiguration);

			var parameter = configuration.Parameter
				.FirstOrDefault(p => p.Id == PARAMETER_EXTENSION_TO_EXECUTE);

			if (parameter == null || !(parameter.Value is string))
			{
				return;
			}

			parameter.Value = stateMachineAction.Extension.Uuid.ToString();
			resultViewData.XmlConfiguration = configuration.SerializeToXml();
		}

		/// <summary>
		/// Only the element context decides validity: it must be a Project, and the given
		/// stereotypes are not checked.
		/// </summary>
		public override bool IsValid(IStateMachine stateMachine, IEnumerable<IStereoType> contextStereoTypes)
		{
			var context = stateMachine.GetElementContext();
			if (!(context is Project))
			{
				return false;
			}

			return true;
		}
	}
}
