using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterCommon.Configuration;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Common;

namespace Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineServices.Actions
{
	/// <summary>
	/// Workflow action that creates a document from a chosen template after the transaction
	/// commits. The template choice is stored both in the XML configuration and on the action
	/// entity.
	/// </summary>
	public class GenerateDynamicDocumentAction : BaseAction
	{
		private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(BaseAction));

		private const string PARAMETER_GENERATE_DYNAMIC_DOCUMENT = "AvailableDocumentTemplate";

		public override string Name
		{
			get
			{
				return "GenerateDynamicDocumentAction";
			}
		}

		/// <summary>
		/// Offers every document template available to any stereotype of the state machine. The
		/// template's Uuid is the stored parameter value.
		/// </summary>
		public override ViewData GetAction(RiaSession session, IStateMachine stateMachine)
		{
			// Get all available document templates for all the stereotypes of the state machine
			IElement stateMachineElement = stateMachine;
			var availableDocumentTemplatesForAllStereotypes =
				stateMachine.StereoTypeBehaviours
					.Select(behaviour => behaviour.StereoType)
					.ToList()
					.SelectMany(s => s.GetAllAvailableDocumentTemplatesForStereotype(session, stateMachineElement.GetElementContext(session), null))
					.ToList();

			var generateDynamicDocumentParameterListData = new StaticParameterListData
			{
				Id = PARAMETER_GENERATE_DYNAMIC_DOCUMENT,
				StaticParameterListValues = new ViewDataCollection<ParameterListValueData>(
					availableDocumentTemplatesForAllStereotypes
						.Select(dt => AvailableDocumentTemplateToParameterListValue(dt))
						.ToList())
			};

			var actionData = new ProcessConfigurationTypeData
			{
				Id = Name,
				FullTypeName = GetType().FullName,
				AllowMultiple = true,

				StaticParameterList = new ViewDataCollection<StaticParameterListData>(new List<StaticParameterListData>
				{
					generateDynamicDocumentParameterListData
				}),

				InputParameter = new ViewDataCollection<InputParameterData>(),
				SupportedInvokeTypes = SupportedInvokeTypes.ToList()
			};
			return actionData;
		}

		private static ParameterListValueData AvailableDocumentTemplateToParameterListValue(AvailableDocumentTemplateForStereotype documentTemplate)
		{
			// Empty German or English labels fall back to the template name, so every entry has a
			// display name in both languages.
			UserDefinedCommandLocalizations userDefindedCommandLocalizations = UserDefinedCommandLocalizations.FromXml(documentTemplate.CommandLocalizations);
			if (string.IsNullOrEmpty(userDefindedCommandLocalizations.GermanLocalization))
			{
				userDefindedCommandLocalizations.GermanLocalization = documentTemplate.DocumentTemplate?.Name;
			}
			if (string.IsNullOrEmpty(userDefindedCommandLocalizations.EnglishLocalization))
			{
				userDefindedCommandLocalizations.EnglishLocalization = documentTemplate.DocumentTemplate?.Name;
			}

			var result = new ParameterListValueData
			{
				DisplayName = userDefindedCommandLocalizations.ToXml(),
				Value = documentTemplate.Uuid.ToString()
			};
			return result;
		}

		public override void ExecuteAction(RiaSession session, IElement contextElement, ITransitionType transition, IStateMachineAction actionEntity,
			ConfigurationType actionConfiguration, InvokeType invokeType)
		{
			// Generation is deferred until the outer transaction has committed. It therefore never
			// runs if that transaction fails, and any error it raises cannot roll that transaction
			// back.
			session.AfterTransactionCommitEvent += (s, e) =>
			{
				ExecuteActionAfterTransactionCommit(session, contextElement, actionEntity, actionConfiguration);
			};
		}

		private void ExecuteActionAfterTransactionCommit(RiaSession session, IElement contextElement, IStateMachineAction actionEntity, ConfigurationType actionConfiguration)
		{
			// we should now use the uuid to create again the step in a new session to be able to use an isolation level lower than serializable
			// when flushing in a transactional session, NHibernate SQL is composed of
			// select directoryproductid
			// from directoryproduct dp
			// inner join PROCESSPLANNINGSTEP p on p.ACTIVITYID = dp.Uuid

			// our use case in a transaction with serializable isolation level is 
			// select count (*) from directoryproduct dp where name like 'abc') is 0
			// insert into directoryproduct (name) values ('abc')

			// the transaction needs locks on all records of the tables directoryproduct and PROCESSPLANNINGSTEP that the
			// select has to evaluate. In our case the count query locks the meta entity record which is never deleted so it's directly
			// locked for write until commit by the first user accesing it and thus MS SQL decides
			// all other users resulting with a deadlock.
			// This is an expected behaviour and has to be reduced to lower the isolation level or to try
			// the transaction again.
			// unfortunatly we cannot set the isolation level on nhibernate level because the isolation level can only be set at transaction
			// creation and nhibernate creates it on the first flush, so we are entering the transaction and its isolation level stuff somewhere 
			// in the middle of the transaction so we may not set the isolation level when executing our code.
			try
			{
				// The template is resolved through the outer session, before the temporary session
				// is opened.
				AvailableDocumentTemplateForStereotype availableDocumentTemplateForExecute = GetDocumentTemplateForExecute(session, contextElement, actionEntity, actionConfiguration);

				// Temp session used to bypass additional locking on product library
				using (var tempSession = new RiaSession(session))
				{
					// Snapshot isolation is set when the transaction is created. This is needed
					// because the isolation of the outer NHibernate transaction cannot be changed
					// afterwards.
					tempSession.BeginTransaction(System.Data.IsolationLevel.Snapshot);

					try
					{
						// This throws inside the inner try, so a missing template is logged and
						// rolled back rather than propagated.
						if (availableDocumentTemplateForExecute == null)
						{
							throw new InvalidOperationException("The availableDocumentTemplate to be executed could not be found. It might be deleted. Please check the state actions.");
						}

						// A template without a target directory product is skipped without error.
						if (availableDocumentTemplateForExecute.TargetDirectoryProduct == null)
						{
							return;
						}

						// The template id comes from the outer session, but the context entity is
						// loaded again in the temporary session so the command works on that
						// session's copy.
						var config = new EntityContextViewData { EntityId = EntityService.GetEntityId(session, availableDocumentTemplateForExecute)};
						var contextElementEntity = EntityService.QueryEntity(tempSession, EntityService.GetEntityId(session, contextElement));
						ModelServiceFactory.ExecuteCommand(tempSession, "Ixtevo.Objectif.Components.WordComponent.WordServices.DynamicDocumentTemplateService", "CreateFileProductFromAvailableDocumentTemplate",
							contextElementEntity, new[] { config }, Enumerable.Empty<Filter>());

						// Flush comes before Commit so the command's changes are written inside
						// the snapshot transaction.
						tempSession.Flush();
						tempSession.Commit();


						// The outer session might be referencing entities that are now different. This will lead to errors on commit.
						session.AddModifiedEntities(EntityService.GetModifiedEntityIds(tempSession).ToArray());
					}

					catch (Exception e)
					{
						// Failures are only logged, because the outer transaction has already
						// committed and the error cannot undo it.
						tempSession.Rollback();
						_logger.Error(e);
					}
				}
			}
			catch (Exception e)
			{
				_logger.Error(e);
			}
		}

		/// <summary>
		/// Returns null when the element or a string template parameter is missing. The entity
		/// reference saved on the action is preferred. Otherwise the Uuid is looked up among the
		/// element stereotype's templates, which returns null once that template no longer exists.
		/// </summary>
		private AvailableDocumentTemplateForStereotype GetDocumentTemplateForExecute(RiaSession outerSession, IElement outerSessionContextElement, IStateMachineAction outerSessionActionEntity, ConfigurationType outerSessionActionConfiguration)
		{
			if (outerSessionContextElement == null)
				return null;

			var generateDynamicDocumentParameter = outerSessionActionConfiguration.Parameter.FirstOrDefault(p => p.Id == PARAMETER_GENERATE_DYNAMIC_DOCUMENT);
			if (generateDynamicDocumentParameter == null || !(generateDynamicDocumentParameter.Value is string))
				return null;

			if (outerSessionActionEntity.AvailableDocumentTemplateForStereotype != null)
				return outerSessionActionEntity.AvailableDocumentTemplateForStereotype;

			string availableDocumentTemplateUuid = generateDynamicDocumentParameter.Value.ToString();

			return outerSessionContextElement.StereoType.GetAllAvailableDocumentTemplatesForStereotype(outerSession, outerSessionContextElement.GetElementContext(outerSession), null).ToList()
				.FirstOrDefault(e => e.Uuid.ToString().Equals(availableDocumentTemplateUuid));
		}

		/// <summary>
		/// On save, the template Uuid from the configuration is turned into an entity reference on
		/// the action. That reference is what execution later prefers.
		/// </summary>
		public override void OnSaveAction(RiaSession session, IStateMachineAction stateMachineAction)
		{
			if (stateMachineAction == null)
			{
				return;
			}

			var configuration = ConfigurationType.DeserializeFromXml(stateMachineAction.XmlConfiguration);
			var generateDynamicDocumentParameter = configuration.Parameter
				.FirstOrDefault(p => p.Id == PARAMETER_GENERATE_DYNAMIC_DOCUMENT);

			if (generateDynamicDocumentParameter == null || !(generateDynamicDocumentParameter.Value is string))
			{
				return;
			}

			var availableDocumentTemplateUuidValue = generateDynamicDocumentParameter.Value.ToString();
			var availableDocumentTemplateEntity = GetAvailableDocumentTemplateForStereotypeIdByUuid(session, availableDocumentTemplateUuidValue);
			stateMachineAction.AvailableDocumentTemplateForStereotype = availableDocumentTemplateEntity;
		}

		/// <summary>
		/// On load, the configuration value is overwritten with the Uuid of the referenced entity,
		/// so the view shows the entity's current Uuid rather than whatever the XML last held.
		/// </summary>
		public override void OnLoadAction(RiaSession session, ProcessActionViewData resultViewData, IStateMachineAction stateMachineAction)
		{
			if (stateMachineAction == null || stateMachineAction.AvailableDocumentTemplateForStereotype == null)
			{
				return;
			}

			var configuration = ConfigurationType.DeserializeFromXml(stateMachineAction.XmlConfiguration);
			var generateDynamicDocumentParameter = configuration.Parameter
				.FirstOrDefault(p => p.Id == PARAMETER_GENERATE_DYNAMIC_DOCUMENT);

			if (generateDynamicDocumentParameter == null || !(generateDynamicDocumentParameter.Value is string))
			{
				return;
			}

			generateDynamicDocumentParameter.Value = stateMachineAction.AvailableDocumentTemplateForStereotype.Uuid.ToString();
			resultViewData.XmlConfiguration = configuration.SerializeToXml();
		}

		/// <summary>
		/// If several rows share the Uuid, the lowest id is used. If none match, FirstOrDefault
		/// gives 0 and the entity is queried with id "0".
		/// </summary>
		private static AvailableDocumentTemplateForStereotype GetAvailableDocumentTemplateForStereotypeIdByUuid(RiaSession session, string uuid)
		{
			var sqlCommand = new StringBuilder();
			sqlCommand.AppendLine($"SELECT AvailableDocumentTemplateForStereotypeID");
			sqlCommand.AppendLine($"FROM AvailableDocumentTemplateForStereotype");
			sqlCommand.AppendLine("WHERE Uuid = :uuid");

			// The Uuid is passed as a bound parameter instead of being concatenated into the SQL
			// text.
			var result = session.GetNHibernateSession().CreateSQLQuery(sqlCommand.ToString())
				.SetParameter("uuid", uuid)
				.List<long>()
				.OrderBy(id => id)
				.FirstOrDefault();
				
			var entityId = new EntityId(typeof(AvailableDocumentTemplateForStereotype), result.ToString(), 0);
			return EntityService.QueryEntity<AvailableDocumentTemplateForStereotype>(session, entityId);
		}
	}
}
