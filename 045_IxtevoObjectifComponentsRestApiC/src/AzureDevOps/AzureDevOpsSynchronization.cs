/*
 * Synchronizes the requirements of Objectif projects with Azure DevOps work items in both
 * directions, once for each REST API configuration. Each configuration runs in its own snapshot
 * transaction. Export reads requirements from the configured package and its subpackages, then
 * creates, updates or deletes work items through the REST service. Import reads the project's work
 * items, then creates, updates or deletes requirements along with their state and file
 * attachments. A requirement is paired with a work item through its "AzureWorkItemId" property,
 * and an attachment relation through its "AzureId" property; outcomes accumulate in LogEntries and
 * non-fatal failures in SynchronizationExceptions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Web;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.PropertyResolvers;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Constants;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Responses;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.RestApiInterface;
using Ixtevo.Objectif.Components.RestApiComponent.AzureDevOpsInterface.Services;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiEntityWrappers;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDataServices;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Configurations;
using Ixtevo.Objectif.Components.RestApiComponent.RestApiViewDatas.Constants;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiLocalization;
using Ixtevo.Objectif.Components.UtilsComponent.Conversion;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using log4net;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiServices.AzureDevOps
{
	/// <summary>
	/// Holds the run options and collects the results of a run. Its public entry points are
	/// ExportToAzureDevOps and ImportFromAzureDevOps, and each of them walks every configuration
	/// passed to the constructor in list order.
	/// </summary>
	public class AzureDevOpsSynchronization
	{
		private static readonly ILog _logger =
			LogManager.GetLogger(typeof(AzureDevOpsSynchronization));

		/// <summary>
		/// The caller's session. It resolves configuration ids, supplies the session info and
		/// identity for the inner session opened per configuration, and after an import receives
		/// the ids of entities modified in that inner session.
		/// </summary>
		private readonly RiaSession _outerSession;

		/// <summary>
		/// Configurations loaded in the outer session; each one is re-read by id inside its own
		/// inner session before it is used.
		/// </summary>
		private readonly List<RestApiConfiguration> _azureRestApiConfigurations;

		/// <summary>
		/// Created on first use by the user-defined property paths and then reused for every later
		/// requirement, in export and import alike.
		/// </summary>
		private UserDefinedPropertyResolver _userDefinedPropertyResolver;

		/// <summary>
		/// Created on first use by the wrapper property paths and reused afterwards.
		/// </summary>
		private ClassPropertyResolver _classPropertyResolver;

		/// <summary>
		/// When set, export deletes mapped work items that no requirement claims, and import
		/// deletes requirements whose work item is no longer returned.
		/// </summary>
		private bool _deleteRemovedItems;
		/// <summary>
		/// When set, items without a counterpart are logged as skipped instead of being created, in
		/// both directions.
		/// </summary>
		private bool _onlyUpdateExistingItems;

		/// <summary>
		/// Turns the raw attributes of an attachment relation into
		/// WorkItemAttachmentRelationAttributes in GetWorkItemAttachments.
		/// </summary>
		private JsonSerializer _jsonSerializer;

		/// <summary>
		/// One entry per requirement or work item outcome across all configurations of the run,
		/// added by the AddLogEntry overloads.
		/// </summary>
		public List<RestApiSynchronizationLogEntry> LogEntries { get; private set; }

		/// <summary>
		/// Non-fatal errors collected during the run. On export, the failure of a whole
		/// configuration ends up here. On import such a failure is rethrown instead, but errors
		/// from decrypting, connecting and loading are still recorded here.
		/// </summary>
		public System.Collections.Generic.IList<Exception> SynchronizationExceptions { get; private set; }

		/// <summary>
		/// Only stores the options and creates empty result lists; no connection is made and no
		/// query runs until one of the public entry points is called.
		/// </summary>
		public AzureDevOpsSynchronization(RiaSession outerSession,
			List<RestApiConfiguration> azureRestApiConfigurations, bool deleteRemovedItems, bool onlyUpdateExistingItems)
		{
			_outerSession = outerSession;
			_azureRestApiConfigurations = azureRestApiConfigurations;
			SynchronizationExceptions = new List<Exception>();
			LogEntries = new List<RestApiSynchronizationLogEntry>();
			_deleteRemovedItems = deleteRemovedItems;
			_onlyUpdateExistingItems = onlyUpdateExistingItems;
			_jsonSerializer = new JsonSerializer();
		}

		/// <summary>
		///     Exports the requirements to Azure DevOps.
		/// </summary>
		public void ExportToAzureDevOps()
		{
			SynchronizeAzureDevOps(true);
		}

		/// <summary>
		///     Imports the Azure DevOps work items as requirements.
		/// </summary>
		public void ImportFromAzureDevOps()
		{
			SynchronizeAzureDevOps(false);
		}

		/// <summary>
		/// Processes each configuration inside a fresh RiaSession with a snapshot transaction, so a
		/// failing configuration is rolled back without touching the others. On export, an
		/// exception for a configuration is rolled back and recorded, and the loop continues. On
		/// import, it is rolled back and rethrown, so later configurations are not processed.
		/// </summary>
		private void SynchronizeAzureDevOps(bool isExport)
		{
			foreach (RestApiConfiguration restApiConfiguration in _azureRestApiConfigurations)
			{
				// The id and the name are read from the outer-session object before the inner
				// session opens. The catch block can then log the name, and the inner session
				// loads its own copy by id.
				EntityId configurationId = EntityService.GetEntityId(_outerSession, restApiConfiguration);
				string configurationName = restApiConfiguration.Name;
				using (var innerSession = new RiaSession(_outerSession.SessionInfo, _outerSession.Identity))
				{
					innerSession.BeginTransaction(IsolationLevel.Snapshot);
					try
					{
						// Re-querying binds the configuration, its project and its target package
						// to the inner session that every later step uses.
						RestApiConfiguration innerRestApiConfiguration =
							EntityService.QueryEntity<RestApiConfiguration>(innerSession, configurationId);

						_logger.InfoFormat("Processing Azure configuration {0}.", innerRestApiConfiguration.Name);

						// AdditionalConfiguration carries the serialized project id and the
						// artifact mappings. If it is missing, or yields no project id after
						// deserialization, the keyed exception goes to the catch block below.
						if (string.IsNullOrWhiteSpace(innerRestApiConfiguration.AdditionalConfiguration))
						{
							throw new Exception(GetMessageExceptionString("AzureSynchronization_NoProjectConfigured",
								innerRestApiConfiguration.Name));
						}

						var azureConfiguration =
							AdditionalRestApiConfiguration.CreateFromSerializedString(
								innerRestApiConfiguration.AdditionalConfiguration);

						if (azureConfiguration == null || string.IsNullOrWhiteSpace(azureConfiguration.ProjectId))
						{
							throw new Exception(GetMessageExceptionString("AzureSynchronization_NoProjectConfigured",
								innerRestApiConfiguration.Name));
						}

						// Ensures the "AzureWorkItemId" string property exists on the Requirement
						// stereotype for this project before any requirement reads or writes it.
						GetOrCreateAzureWorkItemIdPropertyType(innerSession, innerRestApiConfiguration.Project);

						AzureDevOpsRestApiService restApiService;
						// A failed decrypt or connection has already been recorded by
						// TryInitAzureConnection. The transaction is therefore only rolled back,
						// and the next configuration starts without entering the catch block.
						if (TryInitAzureConnection(innerRestApiConfiguration, out restApiService))
						{
							if (isExport)
							{
								PerformExportToAzureDevOpsProject(innerSession, innerRestApiConfiguration,
									restApiService, azureConfiguration);
							}
							else
							{
								PerformImportFromAzureDevOpsProject(innerSession, innerRestApiConfiguration,
									restApiService, azureConfiguration);
							}
						}
						else
						{
							innerSession.Rollback();
							continue;
						}

						_logger.InfoFormat("Processing Azure configuration {0} finished.",
							innerRestApiConfiguration.Name);

						// Pending changes are flushed and then committed. Only a committed run
						// reaches the hand-over of modified entity ids below.
						innerSession.Flush();
						innerSession.Commit();

						// After an import, the ids of entities modified in the inner session are
						// passed to the outer session so it learns of the committed changes; the
						// export branch skips this step.
						if (!isExport)
						{
							_outerSession.AddModifiedEntities(EntityService.GetModifiedEntityIds(innerSession).ToArray());
						}
					}
					catch (Exception e)
					{
						// Rollback discards every Objectif change of this configuration. Work
						// items already created, updated or deleted in Azure stay as they are.
						innerSession.Rollback();
						_logger.ErrorFormat("Synchronization for configuration {0} failed. {1}", configurationName,
							e.Message);
						// Export records the error and continues with the next configuration;
						// import rethrows the original exception, which ends the loop.
						if (isExport)
						{
							AddSynchronizationException(e.Message, e.InnerException);
						}
						else
						{
							throw;
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns false when the stored password cannot be decrypted or the REST service cannot be
		/// created. In both cases the reason is already logged and recorded, and the out parameter
		/// stays null.
		/// </summary>
		private bool TryInitAzureConnection(RestApiConfiguration restApiConfiguration, out AzureDevOpsRestApiService azureDevOpsRestApiService)
		{
			azureDevOpsRestApiService = null;

			string azurePassword;
			try
			{
				// Any decrypt failure is caught without its exception object and reported as a
				// request to re-enter the password.
				azurePassword = RestApiConfigurationDialogDataService.DecryptData(restApiConfiguration.Password);
			}
			catch
			{
				_logger.ErrorFormat(
					"Failed to decrypt password for configuration {0}. Please re-enter the password in the configuration.",
					restApiConfiguration.Name);

				AddSynchronizationException(
					GetMessageExceptionString("AzureSynchronization_Error_PasswordDecrypt_Failed",
						restApiConfiguration.Name));
				return false;
			}

			try
			{
				azureDevOpsRestApiService = AzureDevOpsRestApiService.Create(
					restApiConfiguration.Url, azurePassword);
			}
			catch (Exception e)
			{
				_logger.Error(
					string.Format("Could not connect to Azure DevOps for configuration {0}.",
						restApiConfiguration.Name), e);

				AddSynchronizationException(
					GetMessageExceptionString("AzureSynchronization_Error_ConnectionInit_Failed",
						restApiConfiguration.Name), e);

				return false;
			}

			return true;
		}

		/// <summary>
		/// Export flow for one configuration: ensure the attachment id property, collect the
		/// requirements of the target package, load the project's work items, then export. A null
		/// result from either query means the error was already recorded, so the method returns and
		/// the transaction is still committed. An empty requirement list is recorded as an error of
		/// its own.
		/// </summary>
		private void PerformExportToAzureDevOpsProject(RiaSession session, RestApiConfiguration configuration,
			AzureDevOpsRestApiService restApiService, AdditionalRestApiConfiguration azureConfiguration)
		{
			Project project = configuration.Project;

			// The "AzureId" property on attachment relations receives the id returned when a file
			// is uploaded, so it has to exist before attachments are exported.
			IStereoType userStoryStereoType = session.GetGlobalStereoTypeByType(typeof(RequirementAttachRship));
			if (userStoryStereoType == null)
			{
				throw new Exception(GetMessageExceptionString("Synchronization_Error_StereoTypeNotFound",
					"RequirementAttachRship"));
			}

			IPropertyType workItemIdPropertyType = userStoryStereoType.GetOrCreatePropertyType(session, "AzureId",
				PropertyTypeType.PTT_STRINGPROPERTY, project);

			List<RequirementReference> requirementReferencesInSynchronizationPackage;
			List<Requirement> requirementsForSynchronization =
				QueryRequirementsInSynchronizationPackage(session, project, configuration,
					out requirementReferencesInSynchronizationPackage);

			if (requirementsForSynchronization == null)
			{
				return;
			}

			if (!requirementsForSynchronization.Any())
			{
				AddSynchronizationException(GetMessageExceptionString(
					"AzureSynchronization_Error_NoRequirementsForExportFound",
					configuration.Name));
				return;
			}

			List<WorkItem> azureWorkItems = QueryExistingWorkItems(restApiService, azureConfiguration);
			if (azureWorkItems == null)
			{
				return;
			}

			// Collects every work item updated or created in this configuration. This lets a
			// second requirement pointing at an already updated work item be detected and skipped.
			var updatedWorkItems = new List<WorkItem>();
			ExportRequirementsToAzure(session,
				restApiService,
				configuration,
				azureConfiguration,
				project,
				requirementsForSynchronization,
				azureWorkItems,
				updatedWorkItems);
		}

		/// <summary>
		/// Wraps GetRequirementsForSynchronization so that a failure is logged and recorded instead
		/// of thrown. A null result, with a null references list, means failure; an empty list
		/// means the package holds no requirements.
		/// </summary>
		private List<Requirement> QueryRequirementsInSynchronizationPackage(RiaSession session,
			Project project, RestApiConfiguration configuration, out List<RequirementReference> referencesInSynchronizationPackage)
		{
			try
			{
				IPackage synchronizationPackage = configuration.TargetPackage;

				_logger.Info("Querying requirements for synchronization.");

				List<Requirement> synchronizedRequirements = GetRequirementsForSynchronization(session,
					project, synchronizationPackage, out referencesInSynchronizationPackage);

				_logger.InfoFormat("Found {0} Requirements in Package {1} for synchronization.",
					synchronizedRequirements.Count,
					synchronizationPackage.Name);

				return synchronizedRequirements;
			}
			catch (Exception e)
			{
				_logger.Error("Could not query requirements.", e);
				AddSynchronizationException(
					GetMessageExceptionString(
						"AzureSynchronization_Error_LoadingRequirements"),
					e);
			}

			referencesInSynchronizationPackage = null;
			return null;
		}

		/// <summary>
		/// Returns the non-hidden work items of the Azure project. When the REST call fails, it
		/// records an error and returns null, so callers can tell a failed query from an empty
		/// project.
		/// </summary>
		private List<WorkItem> QueryExistingWorkItems(AzureDevOpsRestApiService restApiService,
			AdditionalRestApiConfiguration azureConfiguration)
		{
			try
			{
				_logger.InfoFormat("Querying existing work items in Azure Project {0}.", azureConfiguration.ProjectId);

				List<WorkItem> azureWorkItems = restApiService.WorkItemService.ReadProjectWorkItems(
					azureConfiguration.ProjectId,
					azureConfiguration.ProjectName);

				// Work item types flagged as hidden for mapping are dropped here, so this class
				// never updates, imports or deletes them.
				azureWorkItems = azureWorkItems
					.Where(w => !WorkItemTypeConstants.IsHiddenWorkItemTypeForMapping(w.GetWorkItemTypeName()))
					.ToList();

				_logger.InfoFormat("Found {0} WorkItems in Azure Project {1}.", azureWorkItems.Count,
					azureConfiguration.ProjectId);

				return azureWorkItems;
			}
			catch (Exception e)
			{
				_logger.Error("Could not query work items.", e);
				AddSynchronizationException(
					GetMessageExceptionString(
						"AzureSynchronization_Error_LoadingWorkItems"),
					e);
			}

			return null;
		}

		/// <summary>
		/// Exports each requirement in list order while filling one shared set of work item ids
		/// that requirements claim. Afterwards, that set decides which mapped work items count as
		/// removed.
		/// </summary>
		private void ExportRequirementsToAzure(RiaSession session,
			AzureDevOpsRestApiService restApiService,
			RestApiConfiguration configuration,
			AdditionalRestApiConfiguration azureConfiguration,
			Project project,
			List<Requirement> requirements,
			List<WorkItem> existingAzureWorkItems,
			List<WorkItem> updatedAzureWorkItems)
		{
			_logger.InfoFormat("Exporting requirements.");

			// Holds ids as strings because the requirement property stores them as text; work item
			// ids are compared through ToString.
			var mappedAzureWorkItemIds = new HashSet<string>();
			foreach (var requirement in requirements)
			{
				ExportRequirementToAzure(session,
					restApiService,
					configuration,
					azureConfiguration,
					project,
					requirement,
					azureConfiguration.ProjectId,
					existingAzureWorkItems,
					updatedAzureWorkItems,
					mappedAzureWorkItemIds);
			}

			_logger.InfoFormat("Exporting requirements finished.");

			// Deletion runs only after every requirement has been processed, so a work item
			// claimed by any requirement survives, even one claimed late in the list.
			if (_deleteRemovedItems)
			{
				DeleteNotMappedWorkItems(session,
					restApiService,
					azureConfiguration,
					existingAzureWorkItems,
					mappedAzureWorkItemIds);
			}
		}

		/// <summary>
		/// Deletes each existing work item whose type has an artifact mapping but whose id no
		/// requirement claimed; work items of unmapped types are left alone. Example: with existing
		/// items 5 (mapped type) and 6 (unmapped type) and the claimed set {7}, item 5 is deleted
		/// and item 6 is kept.
		/// </summary>
		private void DeleteNotMappedWorkItems(RiaSession session,
			AzureDevOpsRestApiService restApiService,
			AdditionalRestApiConfiguration azureConfiguration,
			List<WorkItem> existingAzureWorkItems,
			HashSet<string> mappedAzureWorkItemIds)
		{
			_logger.InfoFormat("Deleting work items not mapped to requirements.");

			foreach (WorkItem existingAzureWorkItem in existingAzureWorkItems)
			{
				RestApiArtifactMappingConfiguration configuration =
					GetArtifactMappingForWorkItemType(existingAzureWorkItem.GetWorkItemTypeName(),
						azureConfiguration);

				if (configuration == null)
				{
					continue;
				}

				if (mappedAzureWorkItemIds.Contains(existingAzureWorkItem.Id.ToString()))
				{
					continue;
				}


				DeleteWorkItem(session,
					restApiService,
					azureConfiguration,
					existingAzureWorkItem);
			}

			_logger.InfoFormat("Deleting work items finished.");
		}

		/// <summary>
		/// Deletes one work item. A failure is recorded and logged as a skipped work item entry,
		/// and the caller's loop continues with the next item.
		/// </summary>
		private void DeleteWorkItem(RiaSession session,
			AzureDevOpsRestApiService restApiService,
			AdditionalRestApiConfiguration azureConfiguration,
			WorkItem azureWorkItem)
		{
			try
			{
				_logger.DebugFormat("Deleting Azure WorkItem {0}.", azureWorkItem.Id);

				restApiService.WorkItemService.DeleteWorkItem(azureConfiguration.ProjectId, azureWorkItem.Id, false);

				AddLogEntry(session, false, null, azureWorkItem, RestApiSynchronisationResultKind.Deleted,
					null);
			}
			catch (Exception e)
			{
				var detailMessage =
					GetMessageExceptionString(
						"AzureSynchronization_Export_Error_Delete_Failed",
						azureWorkItem.Id.ToString());
				AddSynchronizationException(detailMessage, e);

				AddLogEntry(session, false, null, azureWorkItem,
					RestApiSynchronisationResultKind.SkippedDueToAnError,
					new List<string>() { detailMessage, e.Message }, e);
			}
		}

		/// <summary>
		/// Chooses between update, create and skip for one requirement. The stored id is added to
		/// the claimed set even when no work item with that id exists any more. In that case no
		/// existing item is found, so with _onlyUpdateExistingItems off the requirement gets a new
		/// work item and its link is overwritten.
		/// </summary>
		private void ExportRequirementToAzure(RiaSession session,
			AzureDevOpsRestApiService restApiService,
			RestApiConfiguration configuration,
			AdditionalRestApiConfiguration azureConfiguration,
			Project project,
			Requirement requirement,
			string azureProjectId,
			List<WorkItem> existingAzureWorkItems,
			List<WorkItem> updatedAzureWorkItems,
			HashSet<string> mappedAzureWorkItemIds)
		{
			_logger.DebugFormat("Exporting requirement {0}.", requirement.Name);

			string azureWorkItemId =
				requirement.Instance.GetPropertyValueAsString("AzureWorkItemId", project);
			_logger.DebugFormat("Requirement {0}: Azure WorkItemId {1}.", requirement.Name, azureWorkItemId);

			if (!string.IsNullOrWhiteSpace(azureWorkItemId))
			{
				mappedAzureWorkItemIds.Add(azureWorkItemId);
			}

			WorkItem existingAzureWorkItem = null;
			if (!string.IsNullOrWhiteSpace(azureWorkItemId))
			{
				existingAzureWorkItem = existingAzureWorkItems.FirstOrDefault(wi => wi.Id.ToString() == azureWorkItemId);
			}

			WorkItem synchronizedAzureWorkItem = null;

			if (existingAzureWorkItem != null)
			{
				// Two requirements can carry the same work item id. The first updates the item,
				// and each later one is logged as skipped, so the item is not overwritten twice in
				// one run.
				if (updatedAzureWorkItems.Any(wi => wi.Id == existingAzureWorkItem.Id))
				{
					string skippedMessage =
						GetMessageExceptionString("AzureSynchronization_RequirementIgnored_WorkItemAlreadyUpdated",
							existingAzureWorkItem.Id.ToString());
					AddLogEntry(session, true, requirement, null,
						RestApiSynchronisationResultKind.SkippedDueToAnError, skippedMessage, null);
					return;
				}

				synchronizedAzureWorkItem = UpdateWorkItem(session, restApiService, configuration,
					azureConfiguration, project, requirement, existingAzureWorkItem);
			}
			else if (!_onlyUpdateExistingItems)
			{
				synchronizedAzureWorkItem = CreateWorkItem(session, project, restApiService, configuration,
					azureConfiguration, azureProjectId,
					requirement);
			}
			else
			{
				AddLogEntry(session, true, requirement, null,
					RestApiSynchronisationResultKind.SkippedDueToTheImportSettings,
					GetMessageExceptionString("AzureSynchronization_RequirementIgnored_IsNewAndOnlyUpdatingExisting"),
					null);
			}

			// The state change to "RequirementExportedToAzureDevOps" is deferred to
			// BeforeOperationCompletedEvent, so it runs at the end of the session operation rather
			// than inside the export loop. Its errors become server messages instead of failing
			// the export.
			if (synchronizedAzureWorkItem != null)
			{
				session.BeforeOperationCompletedEvent += delegate
				{
					try
					{
						ProcessStateMachineComponent.ProcessStateMachineInterpreterServer.StateHandler.
							ChangeState(session, requirement.Instance, "RequirementExportedToAzureDevOps");
					}
					catch (Exception ex)
					{
						session.AddServerMessage(MessageType.Error, ex.Message, ex.ToString(), true);
					}
				};

				updatedAzureWorkItems.Add(synchronizedAzureWorkItem);
			}

			_logger.DebugFormat("Exporting requirement {0} finished.", requirement.Name);
		}

		/// <summary>
		/// Builds the field patch from the mapping of the requirement's stereotype, optionally
		/// uploads attachments, and sends a single update call. Any exception, including one from
		/// field collection, is recorded and logged as a skipped requirement, and null is returned.
		/// The caller then neither counts the item as updated nor changes the requirement's state.
		/// </summary>
		private WorkItem UpdateWorkItem(RiaSession session,
			AzureDevOpsRestApiService restApiService,
			RestApiConfiguration configuration,
			AdditionalRestApiConfiguration azureConfiguration,
			Project project,
			Requirement requirement,
			WorkItem existingAzureWorkItem)
		{
			try
			{
				_logger.DebugFormat("Requirement {0}: Updating Azure WorkItem.", requirement.Name);

				RestApiArtifactMappingConfiguration mapping =
					GetArtifactMappingForStereoType(requirement.StereoType, azureConfiguration);

				// Without a mapping for the stereotype there is no target type and no field list,
				// so the requirement is skipped under the import settings rather than as an error.
				if (mapping == null)
				{
					AddLogEntry(session, true, requirement, existingAzureWorkItem,
						RestApiSynchronisationResultKind.SkippedDueToTheImportSettings,
						GetMessageExceptionString("AzureSynchronization_RequirementIgnored_StereoTypeNotMapped",
							requirement.StereoType.Name),
						null);
					return null;
				}

				// Gathers warnings from reading fields and uploading attachments; they become the
				// detail messages of the log entry written after the update.
				var requirementFieldsToUpdate = new List<string>();

				// The true argument puts "System.WorkItemType" into the patch, taken from the
				// mapping's SourceName.
				Dictionary<string, object> fieldsToPatch = GetRequirementFieldsToUpdateWorkItem(session,
					restApiService,
					azureConfiguration,
					requirement,
					mapping,
					true,
					requirementFieldsToUpdate);


				List<int> remainingAttachmentRelationIndexes = null;
				List<AttachmentReference> newAttachments = null;

				if (configuration.IsAttachmentSynchronizationEnabled)
				{
					// These are the positions of the work item's current attachment relations
					// within its Relations array, as computed by GetWorkItemAttachments. They are
					// passed to the update call together with the freshly uploaded attachments.
					remainingAttachmentRelationIndexes = GetWorkItemAttachments(existingAzureWorkItem)
						.Select(a => a.Index).ToList();

					newAttachments = CreateWorkItemAttachments(session,
						restApiService,
						azureConfiguration,
						project,
						requirement,
						requirementFieldsToUpdate);
				}

				WorkItem updatedWorkItem = restApiService.WorkItemService.UpdateWorkItem(
					azureConfiguration.ProjectId,
					existingAzureWorkItem.Id, fieldsToPatch, remainingAttachmentRelationIndexes, newAttachments);

				AddLogEntry(session, true, requirement, updatedWorkItem,
					RestApiSynchronisationResultKind.Updated, requirementFieldsToUpdate, null);

				return updatedWorkItem;
			}
			catch (Exception e)
			{
				string detailMessage =
					GetMessageExceptionString("AzureSynchronization_Export_Error_Update_Failed",
						existingAzureWorkItem.Id.ToString(), requirement.Name);
				AddSynchronizationException(detailMessage, e);

				AddLogEntry(session, true, requirement, existingAzureWorkItem,
					RestApiSynchronisationResultKind.SkippedDueToAnError,
					new List<string>() { detailMessage, e.Message }, e);
			}

			return null;
		}

		/// <summary>
		/// Uploads every file attached to the requirement. Failed uploads are left out of the
		/// result and only reported as messages, so the work item is still written with the
		/// remaining files.
		/// </summary>
		private List<AttachmentReference> CreateWorkItemAttachments(RiaSession session,
			AzureDevOpsRestApiService restApiService,
			AdditionalRestApiConfiguration azureConfiguration,
			Project project,
			Requirement requirement,
			List<string> synchronizationMessages)
		{
			var createdAttachments = new List<AttachmentReference>();
			foreach (RequirementAttachRship attachRship in requirement.RequirementAttachRships)
			{
				AttachmentReference attachment = CreateWorkItemAttachment(session, restApiService, azureConfiguration,
					project,
					attachRship, synchronizationMessages);
				if (attachment != null)
				{
					createdAttachments.Add(attachment);
				}
			}

			return createdAttachments;
		}

		/// <summary>
		/// Uploads one attached file from its "Content" stream. On success, the returned attachment
		/// id is written into the relation's "AzureId" property, which import later matches against
		/// the work item's attachments. On failure, a warning is added, null is returned and the
		/// property stays unchanged.
		/// </summary>
		private AttachmentReference CreateWorkItemAttachment(RiaSession session,
			AzureDevOpsRestApiService restApiService,
			AdditionalRestApiConfiguration azureConfiguration,
			Project project,
			RequirementAttachRship attachRship,
			List<string> synchronizationMessages)
		{
			AttachmentReference attachment;
			FileProduct fileProduct = attachRship.FileProduct;
			using (Stream stream = fileProduct.GetFileStream("Content", false, FileAccess.Read))
			{
				try
				{
					attachment = restApiService.WorkItemService.CreateAttachment(azureConfiguration.ProjectId,
						fileProduct.Name,
						stream);
				}
				catch (Exception e)
				{
					string detailMessage = GetMessageExceptionString(
						"AzureSynchronization_Warning_CreatingAttachmentFailed", fileProduct.Name);
					_logger.Warn(LocalizationManager.Instance.LocalizeString(detailMessage), e);
					synchronizationMessages.Add(detailMessage);
					return null;
				}

				attachRship.Instance.SetPropertyValueAsString(session,
					"AzureId", attachment.Id, project);
			}

			return attachment;
		}

		/// <summary>
		/// Performs the same upload for raw image bytes taken from an embedded data URI. No
		/// property is written because there is no relation object to tag.
		/// </summary>
		private AttachmentReference CreateWorkItemAttachment(RiaSession session,
			AzureDevOpsRestApiService restApiService,
			AdditionalRestApiConfiguration azureConfiguration,
			string fileName,
			byte[] imageContent,
			List<string> synchronizationMessages)
		{
			AttachmentReference attachment;
			using (Stream stream = new MemoryStream(imageContent))
			{
				try
				{
					attachment = restApiService.WorkItemService.CreateAttachment(azureConfiguration.ProjectId,
						fileName,
						stream);
				}
				catch (Exception e)
				{
					string detailMessage =
						GetMessageExceptionString("AzureSynchronization_Warning_CreatingAttachmentFailed", fileName);
					_logger.Warn(LocalizationManager.Instance.LocalizeString(detailMessage), e);
					synchronizationMessages.Add(detailMessage);
					return null;
				}
			}

			return attachment;
		}

		/// <summary>
		/// Turns each mapping not limited to the Objectif direction into one field value keyed by
		/// its Azure SourceKey. Built-in and user-defined properties take separate paths. A null
		/// value leaves the field out of the patch, so it is not sent.
		/// </summary>
		private Dictionary<string, object> GetRequirementFieldsToUpdateWorkItem(RiaSession session,
			AzureDevOpsRestApiService restApiService,
			AdditionalRestApiConfiguration azureConfiguration,
			Requirement requirement,
			RestApiArtifactMappingConfiguration mapping,
			bool addWorkItemType,
			List<string> synchronizationMessages)
		{
			var requirementFields = new Dictionary<string, object>();

			if (addWorkItemType)
			{
				requirementFields.Add("System.WorkItemType", mapping.SourceName);
			}

			foreach (RestApiArtifactPropertyMappingConfiguration propertyMapping in
			         mapping.PropertyMappings)
			{
				if (propertyMapping.SynchronizationDirection == RestApiSynchronizationDirection.OnlyToObjectif)
				{
					continue;
				}

				if (propertyMapping.MappedPropertyIsBuiltIn)
				{
					object builtInPropertyValue = GetBuiltInPropertyValue(session,
						restApiService,
						azureConfiguration,
						propertyMapping,
						requirement, synchronizationMessages);
					AddFieldToUpdate(requirementFields, propertyMapping, builtInPropertyValue);
				}
				else
				{
					object userDefinedPropertyValue = GetUserDefinedPropertyValue(session,
						restApiService,
						azureConfiguration,
						propertyMapping,
						requirement, synchronizationMessages, out bool wasPropertyResolved);
					AddFieldToUpdate(requirementFields, propertyMapping, userDefinedPropertyValue,
						wasPropertyResolved);
				}
			}

			return requirementFields;
		}

		private void AddFieldToUpdate(Dictionary<string, object> fieldsToUpdate,
			RestApiArtifactPropertyMappingConfiguration propertyMapping, object fieldValue,
			bool acceptsNullValue = false)
		{
			if (fieldValue == null)
			{
				_logger.DebugFormat("Value for mapped property (Azure Key '{0}' - {1}) not found.",
					propertyMapping.SourceKey,
					propertyMapping.MappedPropertyName);
				return;
			}

			// Dictionary.Add throws when two mappings share a SourceKey. The exception reaches the
			// catch block of UpdateWorkItem or CreateWorkItem, and the requirement is logged as
			// skipped.
			fieldsToUpdate.Add(propertyMapping.SourceKey, fieldValue);
		}

		/// <summary>
		/// Handles two built-in names directly: "CurrentState" becomes the Azure key mapped for the
		/// current state's name, and "Name" is sent unchanged. Every other built-in name is read
		/// through the wrapper class.
		/// </summary>
		private object GetBuiltInPropertyValue(RiaSession session,
			AzureDevOpsRestApiService restApiService,
			AdditionalRestApiConfiguration azureConfiguration,
			RestApiArtifactPropertyMappingConfiguration propertyMapping,
			Requirement requirement,
			List<string> synchronizationMessages)
		{
			if (propertyMapping.MappedPropertyName == "CurrentState")
			{
				return GetEnumValueFromPropertyTypeValue(propertyMapping, requirement.Instance.CurrentState.Name,
					synchronizationMessages);
			}

			if (propertyMapping.MappedPropertyName == "Name")
			{
				return requirement.Name;
			}

			return GetWrapperPropertyValue(session, restApiService, azureConfiguration, propertyMapping, requirement,
				synchronizationMessages);
		}

		/// <summary>
		/// Reads a Requirement wrapper property named by a "type|property" mapping name. It returns
		/// null, so the field is skipped, when the type part is not the Requirement class, when the
		/// name has no type part, or when the resolver cannot read the property. Example:
		/// "&lt;Requirement full name&gt;|PlannedWorkload" reads the workload converted from ticks
		/// to man hours.
		/// </summary>
		private object GetWrapperPropertyValue(RiaSession session,
			AzureDevOpsRestApiService restApiService,
			AdditionalRestApiConfiguration azureConfiguration,
			RestApiArtifactPropertyMappingConfiguration propertyMapping,
			Requirement requirement,
			List<string> synchronizationMessages)
		{
			GetTypeAndPropertyNameFromMappedPropertyName(propertyMapping.MappedPropertyName, out string typeName,
				out string propertyName);

			if (typeName != typeof(Requirement).FullName)
			{
				return null;
			}

			if (propertyName == "PlannedWorkload")
			{
				return TickCalculator.ConvertTicksInTimeUnit(requirement.PlannedWorkload, WorkloadUnit.ManHours);
			}

			if (_classPropertyResolver == null)
			{
				_classPropertyResolver = new ClassPropertyResolver();
			}

			if (!_classPropertyResolver.CanResolveProperty(requirement, propertyName))
			{
				return null;
			}

			object propertyValue = _classPropertyResolver.GetPropertyValue(requirement, propertyName);
			// Rich text is converted to HTML, and images embedded in that HTML are uploaded and
			// referenced by URL before the value goes into the field.
			if (propertyValue is string stringValue && IsRTF(stringValue))
			{
				string htmlValue = RtfConverter.ConvertToHtml(stringValue);
				htmlValue = CreateAttachmentsForEmbeddedImagesInHtml(session, restApiService, azureConfiguration,
					htmlValue, synchronizationMessages);
				propertyValue = htmlValue;
			}

			return propertyValue;
		}

		/// <summary>
		/// Parses the HTML and, for each img whose src is a base64 data URI, uploads the decoded
		/// bytes and points src at the returned attachment URL. Images that do not fit this pattern
		/// keep their src. The result is always the re-serialized document, even when nothing
		/// changed.
		/// </summary>
		private string CreateAttachmentsForEmbeddedImagesInHtml(RiaSession session,
			AzureDevOpsRestApiService restApiService,
			AdditionalRestApiConfiguration azureConfiguration,
			string htmlContent,
			List<string> synchronizationMessages)
		{
			var htmlDocument = new HtmlAgilityPack.HtmlDocument();
			htmlDocument.LoadHtml(htmlContent);
			HtmlAgilityPack.HtmlNodeCollection imageNodes = htmlDocument.DocumentNode.SelectNodes("//img");
			if (imageNodes != null && imageNodes.Any())
			{
				// Every img node is counted, including skipped ones, so generated names follow
				// document position. For example, the third image without alt text is named
				// "Attachment3.<format>".
				var imageIndex = 0;
				foreach (HtmlAgilityPack.HtmlNode imageNode in imageNodes)
				{
					imageIndex++;
					string srcAttribute = imageNode.GetAttributeValue("src", "");
					string altAttribute = imageNode.GetAttributeValue("alt", "");
					if (!string.IsNullOrWhiteSpace(srcAttribute))
					{
						const string dataImage = "data:image/";
						if (srcAttribute.StartsWith(dataImage))
						{
							// Example: for src "data:image/png;base64,<data>", the format is the
							// text between "data:image/" and ";base64", here "png". Splitting on
							// the comma must then give exactly two parts, the second being the
							// payload.
							int base64StartIndex = srcAttribute.IndexOf(";base64");
							if (base64StartIndex >= 0)
							{
								string imageFormat =
									srcAttribute.Substring(dataImage.Length, base64StartIndex - dataImage.Length);
								if (!string.IsNullOrWhiteSpace(imageFormat))
								{
									if (string.IsNullOrWhiteSpace(altAttribute))
									{
										altAttribute = $"Attachment{imageIndex}.{imageFormat}";
									}

									string[] parts = srcAttribute.Split(',');
									if (parts.Length == 2)
									{
										// An invalid payload makes Convert.FromBase64String throw
										// outside the try block below. The exception leaves this
										// method, and the requirement's update or creation fails
										// as a whole.
										byte[] imageContent = Convert.FromBase64String(parts[1]);
										if (imageContent != null && imageContent.Any())
										{
											try
											{
												AttachmentReference attachment =
													CreateWorkItemAttachment(session,
														restApiService,
														azureConfiguration,
														altAttribute,
														imageContent,
														synchronizationMessages);
												imageNode.SetAttributeValue("src", attachment.Url);
											}
											catch (Exception ex)
											{
												string detailMessage = GetMessageExceptionString(
													"AzureSynchronization_Warning_CreatingAttachmentFailed",
													altAttribute);
												_logger.Warn(LocalizationManager.Instance.LocalizeString(detailMessage),
													ex);
												synchronizationMessages.Add(detailMessage);
											}
										}
									}
								}
							}
						}
					}
				}
			}

			var sw = new StringWriter();
			htmlDocument.Save(sw);
			return sw.ToString();
		}

		/// <summary>
		/// Reads a user-defined property and shapes the value for Azure according to its kind.
		/// wasPropertyResolved becomes true once the resolver accepts the property, even if the
		/// value then turns out null.
		/// </summary>
		private object GetUserDefinedPropertyValue(RiaSession session,
			AzureDevOpsRestApiService restApiService,
			AdditionalRestApiConfiguration azureConfiguration,
			RestApiArtifactPropertyMappingConfiguration propertyMapping,
			Requirement requirement,
			List<string> synchronizationMessages,
			out bool wasPropertyResolved)
		{
			wasPropertyResolved = false;

			PropertyTypeKind propertyTypeKind = propertyMapping.PropertyTypeKind;
			// XHtml is read under the Rtf kind, so the RTF-to-HTML branch below applies to XHtml
			// properties as well.
			if (propertyTypeKind == PropertyTypeKind.XHtml)
			{
				propertyTypeKind = PropertyTypeKind.Rtf;
			}

			if (_userDefinedPropertyResolver == null)
			{
				_userDefinedPropertyResolver = new UserDefinedPropertyResolver(session);
			}

			if (!_userDefinedPropertyResolver.TryResolveProperty(requirement, propertyMapping.MappedPropertyName,
				    propertyTypeKind))
			{
				return null;
			}

			wasPropertyResolved = true;

			object propertyValue = _userDefinedPropertyResolver.GetPropertyValue(requirement,
				propertyMapping.MappedPropertyName, propertyTypeKind);

			if (propertyTypeKind == PropertyTypeKind.Rtf)
			{
				if (propertyValue is string stringValue &&
				    IsRTF(stringValue))
				{
					string htmlValue = RtfConverter.ConvertToHtml(stringValue);
					htmlValue = CreateAttachmentsForEmbeddedImagesInHtml(session, restApiService, azureConfiguration,
						htmlValue, synchronizationMessages);
					propertyValue = htmlValue;
				}
			}

			// Enum values are held as Objectif value names and sent as the Azure key mapped for
			// that name. An unmapped name yields null, and the field is dropped.
			if (propertyTypeKind == PropertyTypeKind.Enum)
			{
				if (propertyValue != null)
				{
					propertyValue = GetEnumValueFromPropertyTypeValue(propertyMapping, propertyValue.ToString(),
						synchronizationMessages);
				}
			}

			// A date kind that does not hold a DateTime, including null, is sent as an empty
			// string instead of being left out.
			if (propertyTypeKind == PropertyTypeKind.Date ||
			    propertyTypeKind == PropertyTypeKind.DateTime)
			{
				if (propertyValue is DateTime dateValue)
				{
					DateTime systemDefaultDate = dateValue;
					propertyValue = systemDefaultDate;
				}
				else
				{
					propertyValue = string.Empty;
				}
			}

			// Empty string type properties stored as null are not accepted for property value in Azure
			// Convert null to empty string instead
			if (propertyValue == null)
			{
				if (propertyTypeKind == PropertyTypeKind.Text ||
				    propertyTypeKind == PropertyTypeKind.Link)
				{
					propertyValue = string.Empty;
				}
			}

			return propertyValue;
		}

		/// <summary>
		/// RTF is recognized only by its leading "{\rtf1" header; empty or whitespace-only text
		/// never counts.
		/// </summary>
		private static bool IsRTF(string text)
		{
			return !string.IsNullOrWhiteSpace(text) && text.StartsWith(@"{\rtf1");
		}

		/// <summary>
		/// Maps an Objectif value name to the SourceKey of the first value mapping with that name.
		/// Example: if "Open" is mapped to the key "New", "Open" becomes "New". A name without a
		/// mapping adds a warning and returns null.
		/// </summary>
		private string GetEnumValueFromPropertyTypeValue(RestApiArtifactPropertyMappingConfiguration propertyMapping,
			string mappedPropertyTypeValueName,
			List<string> synchronizationMessages)
		{
			RestApiArtifactPropertyValueMappingConfiguration valueMapping = propertyMapping.PropertyValueMappings
				.FirstOrDefault(v => v.MappedPropertyValueName == mappedPropertyTypeValueName);

			if (valueMapping != null)
			{
				return valueMapping.SourceKey;
			}

			string detailMessage = GetMessageExceptionString(
				"AzureSynchronization_Warning_MappedEnumValueNotFound",
				mappedPropertyTypeValueName,
				propertyMapping.MappedPropertyName);

			_logger.Info(LocalizationManager.Instance.LocalizeString(detailMessage));
			synchronizationMessages.Add(detailMessage);
			return null;
		}

		/// <summary>
		/// Creates a work item of the type named by the stereotype's mapping, titled with the
		/// requirement name. Failures are recorded and logged, and null is returned. After a
		/// successful creation, LinkRequirementToWorkItem runs outside the try block, so a failed
		/// link does not turn the creation into a failure.
		/// </summary>
		private WorkItem CreateWorkItem(RiaSession session,
			Project project,
			AzureDevOpsRestApiService restApiService,
			RestApiConfiguration configuration,
			AdditionalRestApiConfiguration azureConfiguration,
			string azureProjectId,
			Requirement requirement)
		{
			WorkItem workItem;
			RestApiSynchronizationLogEntry logEntry;
			try
			{
				_logger.DebugFormat("Requirement {0}: Creating Azure WorkItem.", requirement.Name);

				RestApiArtifactMappingConfiguration mapping =
					GetArtifactMappingForStereoType(requirement.StereoType, azureConfiguration);

				if (mapping == null)
				{
					logEntry = AddLogEntry(session, true, requirement, null,
						RestApiSynchronisationResultKind.SkippedDueToTheImportSettings,
						GetMessageExceptionString("AzureSynchronization_RequirementIgnored_StereoTypeNotMapped",
							requirement.StereoType.Name),
						null);
					return null;
				}

				string itemType = mapping.SourceName;

				var requirementFieldsToUpdate = new List<string>();

				// false keeps "System.WorkItemType" out of the fields, because the type is passed
				// separately to CreateWorkItem.
				Dictionary<string, object> fieldsToPatch = GetRequirementFieldsToUpdateWorkItem(session,
					restApiService,
					azureConfiguration,
					requirement,
					mapping,
					false,
					requirementFieldsToUpdate);


				List<AttachmentReference> newAttachments = null;

				if (configuration.IsAttachmentSynchronizationEnabled)
				{
					newAttachments = CreateWorkItemAttachments(session,
						restApiService,
						azureConfiguration,
						project,
						requirement,
						requirementFieldsToUpdate);
				}

				workItem = restApiService.WorkItemService.CreateWorkItem(azureProjectId, itemType,
					requirement.Name,
					fieldsToPatch, newAttachments);

				logEntry = AddLogEntry(session, true, requirement, workItem,
					RestApiSynchronisationResultKind.Inserted, requirementFieldsToUpdate, null);
			}
			catch (Exception e)
			{
				string detailMessage =
					GetMessageExceptionString("AzureSynchronization_Export_Error_Create_Failed", requirement.Name);
				AddSynchronizationException(detailMessage, e);
				logEntry = AddLogEntry(session, true, requirement, null,
					RestApiSynchronisationResultKind.SkippedDueToAnError,
					new List<string>() { detailMessage, e.Message }, e);
				return null;
			}

			LinkRequirementToWorkItem(session, project, requirement, workItem, logEntry);

			return workItem;
		}

		/// <summary>
		/// Writes the work item id into the requirement's "AzureWorkItemId" property, which pairs
		/// the two on later runs in either direction; the requirement is loaded again by id in the
		/// given session first. A failure is recorded and appended to the existing log entry
		/// instead of being thrown.
		/// </summary>
		private void LinkRequirementToWorkItem(RiaSession session, Project project, Requirement requirement,
			WorkItem workItem, RestApiSynchronizationLogEntry logEntry)
		{
			try
			{
				var requirementForSynchronisation = EntityService.QueryEntity<Requirement>(session, requirement.Id);

				requirementForSynchronisation.Instance.SetPropertyValueAsString(session, "AzureWorkItemId",
					workItem.Id.ToString(), project);

				session.SaveOrUpdate(requirementForSynchronisation);
			}
			catch (Exception e)
			{
				string detailMessage = GetMessageExceptionString(
					"AzureSynchronization_Export_Error_Create_LinkRequirement_Failed",
					requirement.Name,
					workItem.Id.ToString());

				_logger.Error(LocalizationManager.Instance.LocalizeString(detailMessage), e);
				AddSynchronizationException(detailMessage, e);
				AddDetailToLogEntry(logEntry, new List<string>() { detailMessage, e.Message });
			}
		}

		/// <summary>
		/// Accepts a null entry and creates the detail list on demand, because entries can be
		/// written with a null list.
		/// </summary>
		private void AddDetailToLogEntry(RestApiSynchronizationLogEntry logEntry, List<string> detailMessages)
		{
			if (logEntry == null)
			{
				return;
			}

			if (logEntry.DetailMessages == null)
			{
				logEntry.DetailMessages = new List<string>();
			}

			logEntry.DetailMessages.AddRange(detailMessages);
		}

		/// <summary>
		/// Returns the first mapping whose MappedStereoTypeName equals the stereotype name, or null
		/// when there are no mappings or none matches.
		/// </summary>
		private RestApiArtifactMappingConfiguration GetArtifactMappingForStereoType(IStereoType stereoType,
			AdditionalRestApiConfiguration configuration)
		{
			if (configuration.ArtifactMappings == null || !configuration.ArtifactMappings.Any())
			{
				return null;
			}

			return configuration.ArtifactMappings.FirstOrDefault(
				m => m.MappedStereoTypeName == stereoType.Name);
		}

		/// <summary>
		/// Returns the first mapping whose SourceName equals the work item type name. It serves
		/// import and decides which work items export may delete.
		/// </summary>
		private RestApiArtifactMappingConfiguration GetArtifactMappingForWorkItemType(string workItemTypeName,
			AdditionalRestApiConfiguration configuration)
		{
			if (configuration.ArtifactMappings == null || !configuration.ArtifactMappings.Any())
			{
				return null;
			}

			return configuration.ArtifactMappings.FirstOrDefault(
				m => m.SourceName == workItemTypeName);
		}

		/// <summary>
		/// Collects the requirements of the package and all its subpackages, then adds requirements
		/// reached only through references. A reference is accepted when its requirement is not yet
		/// in the list and its element context is the configuration's project; otherwise it is
		/// logged as skipped. Accepted references are also returned, so that import deletion can
		/// remove the reference rather than the requirement.
		/// </summary>
		private List<Requirement> GetRequirementsForSynchronization(RiaSession session, Project project, IPackage package,
			out List<RequirementReference> referencesInSynchronizationPackage)
		{
			List<Requirement> requirements = package
				.WithChildren(p => p.Packages)
				.SelectMany(p => p.GetRequirements(session))
				.ToList();

			List<RequirementReference> requirementRefs = package
				.WithChildren(p => p.Packages)
				.SelectMany(p => p.GetRequirementReferences(session))
				.ToList();

			referencesInSynchronizationPackage = new List<RequirementReference>();

			foreach (RequirementReference requirementRef in requirementRefs)
			{
				Requirement referencedRequirement = requirementRef.Requirement;
				// The check is by Id, so a requirement that is present directly and also
				// referenced, or referenced twice, appears only once, and only its first reference
				// is kept.
				if (!requirements.Any(req => req.Id == referencedRequirement.Id))
				{
					IElement packageContext =
						IElementExtension.GetElementContext(referencedRequirement.Instance,
							session);

					// The element context is compared with the configuration's project by
					// reference.
					if (packageContext != project)
					{
						string detailMessage =
							GetMessageExceptionString("AzureSynchronization_RequirementIgnored_WrongProject",
								packageContext.Name);

						AddLogEntry(session, true, referencedRequirement, null,
							RestApiSynchronisationResultKind.SkippedDueToTheImportSettings, detailMessage, null);
						continue;
					}

					referencesInSynchronizationPackage.Add(requirementRef);
					requirements.Add(referencedRequirement);
				}
			}

			return requirements;
		}

		private void AddSynchronizationException(Exception exception)
		{
			SynchronizationExceptions.Add(exception);
		}

		/// <summary>
		/// Wraps a keyed message in a new Exception, keeping the original exception as the inner
		/// exception when one is given.
		/// </summary>
		private void AddSynchronizationException(string exceptionMessage, Exception innerException = null)
		{
			SynchronizationExceptions.Add(new Exception(exceptionMessage, innerException));
		}

		/// <summary>
		/// Builds the string "_MESSAGE_|key|param1|param2", which the logging paths pass to
		/// LocalizationManager.LocalizeString. Example: key "K" with parameters "A" and "B" gives
		/// "_MESSAGE_|K|A|B"; with no parameters the result is "_MESSAGE_|K".
		/// </summary>
		private static string GetMessageExceptionString(string exceptionKey, params string[] parameters)
		{
			var exception = string.Format("{0}|{1}", "_MESSAGE_", exceptionKey);

			foreach (string parameter in parameters)
			{
				exception = string.Format("{0}|{1}", exception, parameter);
			}

			return exception;
		}

		/// <summary>
		/// Overload that takes the work item id from the work item itself, or null when there is
		/// none.
		/// </summary>
		private RestApiSynchronizationLogEntry AddLogEntry(RiaSession session,
			bool contextIsRequirement,
			Requirement requirement,
			WorkItem azureWorkItem,
			RestApiSynchronisationResultKind resultKind,
			List<string> detailMessages,
			Exception exception)
		{
			string azureWorkItemId = azureWorkItem == null ? null : azureWorkItem.Id.ToString();

			return AddLogEntry(session, contextIsRequirement, requirement, azureWorkItem, azureWorkItemId,
				resultKind, detailMessages, exception);
		}

		/// <summary>
		/// Main overload that every other AddLogEntry ends in. The requirement id is resolved
		/// through the session. Without a work item object, only the passed id string is stored,
		/// which lets import log a duplicate link by id alone. The entry goes into LogEntries and
		/// is also written to log4net.
		/// </summary>
		private RestApiSynchronizationLogEntry AddLogEntry(RiaSession session,
			bool contextIsRequirement,
			Requirement requirement,
			WorkItem azureWorkItem,
			string azureWorkItemId,
			RestApiSynchronisationResultKind resultKind,
			List<string> detailMessages,
			Exception exception)
		{
			var logEntry = new RestApiSynchronizationLogEntry();

			logEntry.ContextIsRequirement = contextIsRequirement;

			if (requirement != null)
			{
				logEntry.RequirementId = EntityService.GetEntityId(session, requirement);
				logEntry.RequirementName = requirement.Name;
			}

			if (azureWorkItem == null)
			{
				logEntry.RestApiItemId = azureWorkItemId;
			}
			else
			{
				logEntry.RestApiItemId = azureWorkItem.Id.ToString();
				logEntry.RestApiItemTypeName = azureWorkItem.GetWorkItemTypeName();
				logEntry.RestApiItemName = azureWorkItem.GetName();
			}

			logEntry.ResultKind = resultKind;
			logEntry.DetailMessages = detailMessages;

			LogEntries.Add(logEntry);
			AppendToNetLogger(logEntry, exception);
			return logEntry;
		}

		/// <summary>
		/// Writes the localized entry text followed by each localized detail on its own line.
		/// Entries with an exception or a SkippedDueToAnError result go to the error level; all
		/// others go to debug.
		/// </summary>
		private void AppendToNetLogger(RestApiSynchronizationLogEntry logEntry, Exception exception)
		{
			string logMessage =
				LocalizationManager.Instance.LocalizeString(
					logEntry.ToStringForClientLocalization("AzureSynchronization_RestApiItem"));

			if (logEntry.DetailMessages != null)
			{
				foreach (string detailMessage in logEntry.DetailMessages)
				{
					logMessage += Environment.NewLine +
					              LocalizationManager.Instance.LocalizeString(detailMessage);
				}
			}

			if (exception != null || logEntry.ResultKind ==
			    RestApiSynchronisationResultKind.SkippedDueToAnError)
			{
				_logger.Error(logMessage, exception);
			}
			else
			{
				_logger.Debug(logMessage);
			}
		}

		/// <summary>
		/// Single-message overload; wraps the message in a one-element list.
		/// </summary>
		private RestApiSynchronizationLogEntry AddLogEntry(RiaSession session,
			bool contextIsRequirement,
			Requirement requirement,
			WorkItem azureWorkItem,
			RestApiSynchronisationResultKind resultKind,
			string detailMessage,
			Exception exception)
		{
			return AddLogEntry(session, contextIsRequirement, requirement, azureWorkItem, resultKind,
				new List<string>() { detailMessage }, exception);
		}

		/// <summary>
		/// No-message overload; stores an empty detail list.
		/// </summary>
		private RestApiSynchronizationLogEntry AddLogEntry(RiaSession session,
			bool contextIsRequirement,
			Requirement requirement,
			WorkItem azureWorkItem,
			RestApiSynchronisationResultKind resultKind,
			Exception exception)
		{
			return AddLogEntry(session, contextIsRequirement, requirement, azureWorkItem, resultKind,
				new List<string>(), exception);
		}

		/// <summary>
		/// Throws a keyed exception when no global Requirement stereotype exists, which makes the
		/// caller roll back the configuration's transaction.
		/// </summary>
		private IPropertyType GetOrCreateAzureWorkItemIdPropertyType(RiaSession session, Project project)
		{
			IStereoType requirementStereoType = session.GetGlobalStereoTypeByType(typeof(Requirement));
			if (requirementStereoType == null)
			{
				throw new Exception(GetMessageExceptionString("AzureSynchronization_Error_StereoTypeNotFound",
					"Requirement"));
			}

			return requirementStereoType.GetOrCreatePropertyType(session, "AzureWorkItemId",
				PropertyTypeType.PTT_STRINGPROPERTY, project);
		}

		/// <summary>
		/// Import flow for one configuration: require a target package, ensure the attachment
		/// "AzureId" property, collect requirements and index them by work item id, load the work
		/// items, then import. A null query result returns early after the error was recorded. An
		/// empty work item list is recorded as an error, and nothing is imported or deleted.
		/// </summary>
		private void PerformImportFromAzureDevOpsProject(RiaSession session,
			RestApiConfiguration configuration, AzureDevOpsRestApiService restApiService,
			AdditionalRestApiConfiguration azureConfiguration)
		{
			Project project = configuration.Project;

			IPackage targetPackage = configuration.TargetPackage;
			if (targetPackage == null)
			{
				throw new Exception(GetMessageExceptionString(
					"AzureSynchronization_NoTargetPackageConfigured", configuration.Name));
			}

			IStereoType requirementAttachRshipStereoType = session.GetGlobalStereoTypeByType(typeof(RequirementAttachRship));
			if (requirementAttachRshipStereoType == null)
			{
				throw new Exception(GetMessageExceptionString("Synchronization_Error_StereoTypeNotFound",
					"RequirementAttachRship"));
			}

			IPropertyType requirementAttachRshipAzureIdPropertyType = requirementAttachRshipStereoType.GetOrCreatePropertyType(session, "AzureId",
				PropertyTypeType.PTT_STRINGPROPERTY, project);

			// References accepted into the synchronization set are kept so that deletion can
			// remove the reference instead of the referenced requirement.
			List<RequirementReference> requirementReferencesInSynchronizationPackage;
			List<Requirement> requirementsForSynchronization =
				QueryRequirementsInSynchronizationPackage(session, project, configuration,
					out requirementReferencesInSynchronizationPackage);

			if (requirementsForSynchronization == null)
			{
				return;
			}

			// Built before the work items are loaded. Import removes matched entries from it, so
			// whatever remains afterwards names requirements whose work item has disappeared.
			Dictionary<string, Requirement> synchronizedRequirementsByWorkItemId =
				GetRequirementsByAzureWorkItemId(session, requirementsForSynchronization, project);

			List<WorkItem> azureWorkItems = QueryExistingWorkItems(restApiService, azureConfiguration);
			if (azureWorkItems == null)
			{
				return;
			}

			if (!azureWorkItems.Any())
			{
				AddSynchronizationException(GetMessageExceptionString(
					"AzureSynchronization_Error_NoWorkItemsForImportFound",
					configuration.Name));
				return;
			}

			ImportWorkItemsFromAzure(session,
				restApiService,
				configuration,
				azureConfiguration,
				project,
				targetPackage,
				requirementAttachRshipStereoType,
				requirementAttachRshipAzureIdPropertyType,
				synchronizedRequirementsByWorkItemId,
				azureWorkItems,
				requirementReferencesInSynchronizationPackage);
		}

		/// <summary>
		/// Indexes requirements by their "AzureWorkItemId" value and leaves out requirements
		/// without one. When two requirements carry the same id, the first in list order keeps the
		/// slot and each later one is logged as skipped, so this import neither updates nor deletes
		/// it.
		/// </summary>
		private Dictionary<string, Requirement> GetRequirementsByAzureWorkItemId(RiaSession session,
			List<Requirement> synchronizedRequirements, Project project)
		{
			var synchronizedRequirementsByWorkItemId = new Dictionary<string, Requirement>();
			foreach (Requirement requirement in synchronizedRequirements)
			{
				string azureWorkItemId =
					requirement.Instance.GetPropertyValueAsString("AzureWorkItemId", project);
				if (!string.IsNullOrWhiteSpace(azureWorkItemId))
				{
					if (!synchronizedRequirementsByWorkItemId.ContainsKey(azureWorkItemId))
					{
						synchronizedRequirementsByWorkItemId.Add(azureWorkItemId, requirement);
					}
					else
					{
						string detailMessage =
							GetMessageExceptionString(
								"AzureSynchronization_RequirementIgnored_WorkItemReferenceNotUnique",
								azureWorkItemId);

						AddLogEntry(session, true, requirement, null, azureWorkItemId,
							RestApiSynchronisationResultKind.SkippedDueToAnError,
							new List<string>() { detailMessage }, null);
					}
				}
			}

			return synchronizedRequirementsByWorkItemId;
		}

		/// <summary>
		/// Imports every work item, then optionally deletes whatever is left in the index. Example:
		/// with index {"10": A, "11": B} and work items 10 and 12, A is updated and removed from
		/// the index, item 12 creates a new requirement, and B remains, so B is deleted when
		/// _deleteRemovedItems is set.
		/// </summary>
		private void ImportWorkItemsFromAzure(RiaSession session,
			AzureDevOpsRestApiService restApiService,
			RestApiConfiguration configuration,
			AdditionalRestApiConfiguration azureConfiguration,
			Project project,
			IPackage targetPackage,
			IStereoType requirementAttachRshipStereoType,
			IPropertyType requirementAttachRshipAzureIdPropertyType,
			Dictionary<string, Requirement> synchronizedRequirementsByWorkItemId,
			List<WorkItem> existingAzureWorkItems,
			List<RequirementReference> referencesInSynchronizationPackage)
		{
			_logger.InfoFormat("Importing work items.");

			foreach (WorkItem azureWorkItem in existingAzureWorkItems)
			{
				ImportWorkItemFromAzure(session,
					restApiService,
					configuration,
					azureConfiguration,
					project,
					targetPackage,
					requirementAttachRshipStereoType,
					requirementAttachRshipAzureIdPropertyType,
					azureWorkItem,
					azureConfiguration.ProjectId,
					synchronizedRequirementsByWorkItemId);
			}

			_logger.InfoFormat("Importing work items finished.");

			// The Any check skips the deletion pass when every indexed requirement found its work
			// item.
			if (_deleteRemovedItems && synchronizedRequirementsByWorkItemId.Any())
			{
				DeleteRequirementsForRemovedWorkItems(session, synchronizedRequirementsByWorkItemId,
					referencesInSynchronizationPackage);
			}
		}

		/// <summary>
		/// Deletes each requirement left in the index. When it entered the set through an accepted
		/// reference, the reference is deleted and the referenced requirement itself is kept.
		/// </summary>
		private void DeleteRequirementsForRemovedWorkItems(RiaSession session,
			Dictionary<string, Requirement> synchronizedRequirementsByWorkItemId,
			List<RequirementReference> referencesInSynchronizationPackage)
		{
			_logger.InfoFormat("Deleting requirements no longer existing in Azure Project.");

			if (synchronizedRequirementsByWorkItemId.Any())
			{
				foreach (Requirement requirementToRemove in synchronizedRequirementsByWorkItemId.Values)
				{
					var requirementReferenceToRemove = referencesInSynchronizationPackage != null
						? referencesInSynchronizationPackage
							.FirstOrDefault(reqRef => reqRef.Requirement.Id == requirementToRemove.Id)
						: null;
					if (requirementReferenceToRemove != null)
					{
						_logger.InfoFormat("Deleting requirement reference {0}.", requirementReferenceToRemove.Name);
						AddLogEntry(session, true, requirementReferenceToRemove.Requirement, null,
							RestApiSynchronisationResultKind.Deleted, null);

						session.Delete(requirementReferenceToRemove);
					}
					else
					{
						_logger.InfoFormat("Deleting requirement {0}.", requirementToRemove.Name);
						AddLogEntry(session, true, requirementToRemove, null,
							RestApiSynchronisationResultKind.Deleted, null);

						session.Delete(requirementToRemove);
					}
				}
			}

			_logger.InfoFormat("Deleting requirements finished.");
		}

		/// <summary>
		/// Updates the requirement indexed under the work item's id, or creates one when none is
		/// indexed and creation is allowed; otherwise the work item is logged as skipped.
		/// Exceptions from UpdateRequirement or CreateRequirement are not caught here and end the
		/// whole import of the configuration.
		/// </summary>
		private void ImportWorkItemFromAzure(RiaSession session,
			AzureDevOpsRestApiService restApiService,
			RestApiConfiguration configuration,
			AdditionalRestApiConfiguration azureConfiguration,
			Project project,
			IPackage targetPackage,
			IStereoType requirementAttachRshipStereoType,
			IPropertyType requirementAttachRshipAzureIdPropertyType,
			WorkItem azureWorkItem,
			string azureProjectId,
			Dictionary<string, Requirement> synchronizedRequirementsByWorkItemId)
		{
			Requirement requirement;

			_logger.DebugFormat("Importing work item {0}.", azureWorkItem.Id);

			if (synchronizedRequirementsByWorkItemId.TryGetValue(azureWorkItem.Id.ToString(), out requirement))
			{
				UpdateRequirement(session, restApiService, configuration, azureConfiguration, project,
					requirement, azureWorkItem,
					requirementAttachRshipStereoType, requirementAttachRshipAzureIdPropertyType);

				// Removing the matched entry keeps this requirement out of the later deletion
				// pass.
				synchronizedRequirementsByWorkItemId.Remove(azureWorkItem.Id.ToString());
			}
			else if (!_onlyUpdateExistingItems)
			{
				requirement = CreateRequirement(session, restApiService, configuration, azureConfiguration,
					project, targetPackage, azureWorkItem,
					requirementAttachRshipStereoType, requirementAttachRshipAzureIdPropertyType);
			}
			else
			{
				AddLogEntry(session, false, null, azureWorkItem,
					RestApiSynchronisationResultKind.SkippedDueToTheImportSettings,
					GetMessageExceptionString("AzureSynchronization_WorkItemIgnored_IsNewAndOnlyUpdatingExisting"),
					null);
			}

			// Whenever a requirement was found or created, a deferred state change to
			// "RequirementImportedFromAzureDevOps" and an automatic revision on commit are
			// registered for it. A requirement whose update was skipped because its work item type
			// is unmapped still receives both.
			if (requirement != null)
			{
				session.BeforeOperationCompletedEvent += delegate
				{
					try
					{
						ProcessStateMachineComponent.ProcessStateMachineInterpreterServer.StateHandler.
							ChangeState(session, requirement.Instance, "RequirementImportedFromAzureDevOps");
					}
					catch (Exception ex)
					{
						session.AddServerMessage(MessageType.Error, ex.Message, ex.ToString(), true);
					}
				};

				CreateRevisionService.SetRevisionPointDesciption(session, "Azure DevOps Import");
				CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, requirement);
			}

			_logger.DebugFormat("Importing work item {0} finished.", azureWorkItem.Id);
		}

		/// <summary>
		/// Applies the work item's mapping to an existing requirement in order: stereotype,
		/// property values, save, then attachments. An unmapped work item type is logged as skipped
		/// and leaves the requirement untouched. Any other failure is logged and rethrown as a
		/// keyed exception, which rolls back the whole configuration.
		/// </summary>
		private void UpdateRequirement(RiaSession session,
			AzureDevOpsRestApiService restApiService,
			RestApiConfiguration configuration,
			AdditionalRestApiConfiguration azureConfiguration,
			Project project,
			Requirement requirement,
			WorkItem azureWorkItem,
			IStereoType requirementAttachRshipStereoType,
			IPropertyType requirementAttachRshipAzureIdPropertyType)
		{
			try
			{
				_logger.DebugFormat("Azure WorkItem {0}: Updating Requirement {1}.", azureWorkItem.Id,
					requirement.Name);

				string workItemType = azureWorkItem.GetWorkItemTypeName();
				RestApiArtifactMappingConfiguration mapping =
					GetArtifactMappingForWorkItemType(azureWorkItem.GetWorkItemTypeName(),
						azureConfiguration);

				if (mapping == null)
				{
					AddLogEntry(session, false, requirement, azureWorkItem,
						RestApiSynchronisationResultKind.SkippedDueToTheImportSettings,
						GetMessageExceptionString(
							"AzureSynchronization_WorkItemIgnored_WorkItemTypeNotMapped",
							workItemType),
						null);
					return;
				}

				var importedFields = new List<string>();

				UpdateStereoType(session, project, requirement, azureWorkItem, mapping);

				UpdateRequirementPropertyValues(session, restApiService, azureConfiguration, project,
					requirement, azureWorkItem, mapping, true, importedFields);

				// The requirement is saved before ImportRequirementAttachments creates or deletes
				// the relations that belong to it.
				session.SaveOrUpdate(requirement);

				ImportRequirementAttachments(session, restApiService, azureConfiguration, configuration, project,
					requirement, azureWorkItem, importedFields, requirementAttachRshipStereoType,
					requirementAttachRshipAzureIdPropertyType);

				AddLogEntry(session, false, requirement, azureWorkItem,
					RestApiSynchronisationResultKind.Updated, importedFields, null);
			}
			catch (Exception e)
			{
				string detailMessage =
					GetMessageExceptionString(
						"AzureSynchronization_Import_Error_Update_Failed",
						requirement.Name,
						azureWorkItem.Id.ToString());

				AddLogEntry(session, false, requirement, azureWorkItem,
					RestApiSynchronisationResultKind.SkippedDueToAnError,
					new List<string>() { detailMessage, e.Message }, e);
				throw new Exception(detailMessage, e);
			}
		}

		/// <summary>
		/// Creates a requirement in the target package named after the work item. It applies
		/// stereotype and properties, generates the identifier, saves, imports attachments and
		/// finally writes the work item id into the requirement. Failures are logged and rethrown
		/// wrapped in a keyed exception, which ends the configuration's import.
		/// </summary>
		private Requirement CreateRequirement(RiaSession session,
			AzureDevOpsRestApiService restApiService,
			RestApiConfiguration configuration,
			AdditionalRestApiConfiguration azureConfiguration,
			Project project,
			IPackage targetPackage,
			WorkItem azureWorkItem,
			IStereoType requirementAttachRshipStereoType,
			IPropertyType requirementAttachRshipAzureIdPropertyType)
		{
			RestApiSynchronizationLogEntry logEntry;
			string itemName = azureWorkItem.GetName();
			try
			{
				_logger.DebugFormat("Azure WorkItem {0}: Creating Requirement {1}.", azureWorkItem.Id, itemName);

				string workItemType = azureWorkItem.GetWorkItemTypeName();
				RestApiArtifactMappingConfiguration mapping =
					GetArtifactMappingForWorkItemType(azureWorkItem.GetWorkItemTypeName(),
						azureConfiguration);

				if (mapping == null)
				{
					logEntry = AddLogEntry(session, false, null, azureWorkItem,
						RestApiSynchronisationResultKind.SkippedDueToTheImportSettings,
						GetMessageExceptionString(
							"AzureSynchronization_WorkItemIgnored_WorkItemTypeNotMapped",
							workItemType),
						null);
					return null;
				}

				var requirement = new Requirement(session);
				requirement.Package = targetPackage;
				requirement.Name = itemName;

				var importedFields = new List<string>();

				UpdateStereoType(session, project, requirement, azureWorkItem, mapping);

				UpdateRequirementPropertyValues(session, restApiService, azureConfiguration, project,
					requirement, azureWorkItem, mapping, true, importedFields);

				// The identifier is generated after UpdateStereoType because the generation takes
				// the stereotype that was just assigned as input.
				requirement.Identifier =
					IdentifierGeneration.GenerateIdentifier(session, requirement.StereoType, requirement.Instance);

				session.SaveOrUpdate(requirement);

				ImportRequirementAttachments(session, restApiService, azureConfiguration, configuration, project,
					requirement, azureWorkItem, importedFields, requirementAttachRshipStereoType,
					requirementAttachRshipAzureIdPropertyType);

				logEntry = AddLogEntry(session, false, requirement, azureWorkItem,
					RestApiSynchronisationResultKind.Inserted, importedFields, null);

				LinkRequirementToWorkItem(session, project, requirement, azureWorkItem, logEntry);

				return requirement;
			}
			catch (Exception e)
			{
				string detailMessage =
					GetMessageExceptionString(
						"AzureSynchronization_Import_Error_Create_Failed",
						azureWorkItem.Id.ToString());

				logEntry = AddLogEntry(session, false, null, azureWorkItem,
					RestApiSynchronisationResultKind.SkippedDueToAnError,
					new List<string>() { detailMessage, e.Message }, e);
				throw new Exception(detailMessage, e);
			}
		}

		/// <summary>
		/// Looks up the mapped stereotype by name in the project. A missing stereotype is logged
		/// and thrown, which aborts the update or creation of this requirement.
		/// </summary>
		private void UpdateStereoType(RiaSession session,
			Project project,
			Requirement requirement,
			WorkItem azureWorkItem,
			RestApiArtifactMappingConfiguration mapping)
		{
			IStereoType stereoType = project.GetStereoTypeByName(session, mapping.MappedStereoTypeName);
			if (stereoType == null)
			{
				string detailMessage = GetMessageExceptionString(
					"AzureSynchronization_Error_StereoTypeForWorkItemTypeNotFound",
					mapping.MappedStereoTypeName,
					mapping.SourceName);
				AddLogEntry(session, false, requirement, azureWorkItem,
					RestApiSynchronisationResultKind.SkippedDueToAnError, detailMessage, null);
				throw new Exception(detailMessage);
			}

			requirement.StereoType = stereoType;
		}

		/// <summary>
		/// Copies each mapping not limited to the REST API direction from the work item's fields
		/// into the requirement. A field missing from the work item skips its mapping, with the
		/// "Custom." exception noted below. Enum fields are translated from the Azure key to the
		/// Objectif value name, and an unmapped key skips the mapping.
		/// </summary>
		private void UpdateRequirementPropertyValues(RiaSession session,
			AzureDevOpsRestApiService restApiService,
			AdditionalRestApiConfiguration azureConfiguration,
			Project project,
			Requirement requirement,
			WorkItem azureWorkItem,
			RestApiArtifactMappingConfiguration mapping,
			bool updateStereoType,
			List<string> synchronizationMessages)
		{
			object fieldValue = null;
			foreach (RestApiArtifactPropertyMappingConfiguration propertyMapping in mapping.PropertyMappings)
			{
				if (propertyMapping.SynchronizationDirection == RestApiSynchronizationDirection.OnlyToRestApi)
				{
					continue;
				}

				// For keys starting with "Custom." a missing field does not skip the mapping;
				// fieldValue is then null.
				if (!azureWorkItem.TryGetFieldValue(propertyMapping.SourceKey, out fieldValue))
				{
					// Do not log a warning, if the key is defined by user (starts with Custom.)
					if (!propertyMapping.SourceKey.StartsWith("Custom."))
					{
						_logger.DebugFormat("Value for mapped field ({0} - {1}) not found.",
							propertyMapping.SourceKey,
							propertyMapping.MappedPropertyName);
						continue;
					}
				}

				// Enum to string value type conversion
				if (propertyMapping.PropertyTypeKind == PropertyTypeKind.Enum)
				{
					fieldValue = GetMappedEnumValueFromFieldValue(propertyMapping, fieldValue.ToString(),
						synchronizationMessages);

					if (fieldValue == null)
					{
						continue;
					}
				}

				if (propertyMapping.MappedPropertyIsBuiltIn)
				{
					UpdateBuiltInPropertyValue(session, restApiService, azureConfiguration, project, requirement,
						azureWorkItem, propertyMapping, fieldValue,
						synchronizationMessages);
				}
				else
				{
					UpdateUserDefinedPropertyValue(session, restApiService, azureConfiguration, project, requirement,
						azureWorkItem, propertyMapping, fieldValue,
						synchronizationMessages);
				}
			}
		}

		/// <summary>
		/// Mirrors GetBuiltInPropertyValue: "CurrentState" changes the requirement's state by name,
		/// "Name" renames the requirement, and any other name is written through the wrapper class.
		/// </summary>
		private void UpdateBuiltInPropertyValue(RiaSession session,
			AzureDevOpsRestApiService restApiService,
			AdditionalRestApiConfiguration azureConfiguration,
			Project project, Requirement requirement, WorkItem azureWorkItem,
			RestApiArtifactPropertyMappingConfiguration propertyMapping, object fieldValue,
			List<string> synchronizationMessages)
		{
			if (propertyMapping.MappedPropertyName == "CurrentState")
			{
				UpdateRequirementState(session, project, requirement, azureWorkItem, fieldValue.ToString());
			}
			else if (propertyMapping.MappedPropertyName == "Name")
			{
				requirement.Name = fieldValue.ToString();
			}
			else
			{
				UpdateWrapperPropertyValue(session, restApiService, azureConfiguration, requirement, propertyMapping,
					fieldValue, synchronizationMessages);
			}
		}

		/// <summary>
		/// Writes a wrapper property named by a "type|property" mapping name; other types, names
		/// without a type part and unresolvable properties are ignored. PlannedWorkload is taken as
		/// hours and stored as ticks, and a null value becomes zero. For example, a field value of
		/// 8 stores the ticks for 8 man hours.
		/// </summary>
		private void UpdateWrapperPropertyValue(RiaSession session,
			AzureDevOpsRestApiService restApiService,
			AdditionalRestApiConfiguration azureConfiguration,
			Requirement requirement, RestApiArtifactPropertyMappingConfiguration propertyMapping,
			object fieldValue, List<string> synchronizationMessages)
		{
			GetTypeAndPropertyNameFromMappedPropertyName(propertyMapping.MappedPropertyName, out string typeName,
				out string propertyName);

			if (typeName != typeof(Requirement).FullName)
			{
				return;
			}

			string htmlValue;

			if (propertyName == "PlannedWorkload")
			{
				double workloadHours = fieldValue != null ? Convert.ToDouble(fieldValue) : 0;
				requirement.PlannedWorkload = TickCalculator.Calculate((double)workloadHours, WorkloadUnit.ManHours);
				return;
			}

			if (_classPropertyResolver == null)
			{
				_classPropertyResolver = new ClassPropertyResolver();
			}

			if (!_classPropertyResolver.CanResolveProperty(requirement, propertyName))
			{
				return;
			}

			// XHtml string fields get their Azure attachment images inlined as data URIs and are
			// then converted to RTF in the default font of the requirement's context. A non-string
			// value falls through and is written unchanged.
			if (propertyMapping.PropertyTypeKind == PropertyTypeKind.XHtml)
			{
				htmlValue = fieldValue as string;
				if (htmlValue != null)
				{
					FontViewData defaultFontForContext =
						DefaultFontService.GetDefaultFontForContext(session, requirement);
					htmlValue = LoadAndReplaceEmbeddedImagesInHtml(restApiService, azureConfiguration, htmlValue,
						synchronizationMessages);

					string rtfValue = RtfConverter.ConvertFromHtml(htmlValue, defaultFontForContext.FontFamily,
						defaultFontForContext.FontSize);
					_classPropertyResolver.SetPropertyValue(requirement, propertyName, rtfValue);
					return;
				}
			}

			_classPropertyResolver.SetPropertyValue(requirement, propertyName, fieldValue);
		}

		/// <summary>
		/// Finds src attributes that hold http or https URLs and replaces every occurrence of each
		/// URL in the HTML with a data URI built from the downloaded attachment. URLs that are not
		/// Azure attachment URLs, or that fail to load, stay in place.
		/// </summary>
		private string LoadAndReplaceEmbeddedImagesInHtml(AzureDevOpsRestApiService restApiService,
			AdditionalRestApiConfiguration azureConfiguration, string azureHtmlContent,
			List<string> synchronizationMessages)
		{
			string htmlValue = azureHtmlContent;

			// Group 1 captures only the URL between the quotes, so the replacement touches the URL
			// text and leaves the attribute syntax as it is.
			string pattern = @"src\s*=\s*[""']+(http(s)?://([\w-]+\.)+[\w-]+(/[\w- ./?%&=]*)?)[""']+";
			var imageRegex = new Regex(pattern);
			MatchCollection imageRegexMatches = imageRegex.Matches(azureHtmlContent);

			foreach (Match imageMatch in imageRegexMatches)
			{
				string imageSource = imageMatch.Groups[1].Value;

				string imageBase64 = LoadEmbeddedImageAndConvertToBase64(restApiService, azureConfiguration,
					imageSource, synchronizationMessages);
				if (!string.IsNullOrWhiteSpace(imageBase64))
				{
					htmlValue = htmlValue.Replace(imageSource, imageBase64);
				}
			}

			return htmlValue;
		}

		/// <summary>
		/// Returns "data:image/&lt;ext&gt;;base64,&lt;content&gt;" for an attachment URL. It
		/// returns null when the URL is not an attachment URL, lacks a file name or extension, or
		/// fails to load, in which last case a warning is added. Empty content returns the URL
		/// itself. Example: the file name "chart.png" gives the format "png".
		/// </summary>
		private string LoadEmbeddedImageAndConvertToBase64(AzureDevOpsRestApiService restApiService,
			AdditionalRestApiConfiguration azureConfiguration, string attachmentUrl,
			List<string> synchronizationMessages)
		{
			try
			{
				GetAttachmentUuidAndNameFromUrl(attachmentUrl, out string attachmentUuid,
					out string attachmentFileName);
				if (string.IsNullOrWhiteSpace(attachmentUuid))
				{
					return null;
				}

				if (string.IsNullOrWhiteSpace(attachmentFileName))
				{
					return null;
				}

				string imageFormat = Path.GetExtension(attachmentFileName);
				if (string.IsNullOrWhiteSpace(imageFormat))
				{
					return null;
				}

				// Path.GetExtension keeps the leading dot, as in ".png"; removing it leaves the
				// bare format used in the data URI.
				imageFormat = imageFormat.Replace(".", "");
				if (string.IsNullOrWhiteSpace(imageFormat))
				{
					return null;
				}

				byte[] content = restApiService.WorkItemService.GetAttachmentContent(azureConfiguration.ProjectId,
					attachmentUuid, attachmentFileName);
				if (content == null || content.Length == 0)
				{
					return attachmentUrl;
				}

				return string.Format("data:image/{0};base64,{1}", imageFormat, Convert.ToBase64String(content));
			}
			catch
			{
				string detailMessage =
					GetMessageExceptionString("AzureSynchronization_Warning_LoadingAttachmentFailed", attachmentUrl);
				_logger.Info(LocalizationManager.Instance.LocalizeString(detailMessage));
				synchronizationMessages.Add(detailMessage);
				return null;
			}
		}

		/// <summary>
		/// Extracts the attachment id and file name from a URL whose path contains
		/// "_apis/wit/attachments/": the id is the segment after "attachments", and the name is the
		/// fileName query parameter. Example: ".../_apis/wit/attachments/abc-1?fileName=a.png"
		/// gives "abc-1" and "a.png". Without that segment, both outputs stay null.
		/// </summary>
		private void GetAttachmentUuidAndNameFromUrl(string attachmentUrl, out string attachmentUuid,
			out string attachmentFileName)
		{
			attachmentUuid = null;
			attachmentFileName = null;

			string azureAttachmentUrlSegment = "_apis/wit/attachments/";
			if (attachmentUrl.LastIndexOf(azureAttachmentUrlSegment, StringComparison.InvariantCultureIgnoreCase) < 0)
			{
				return;
			}

			var uri = new Uri(attachmentUrl);
			string[] segments = uri.Segments;
			var lastSegment = "";
			foreach (string urlSegment in segments)
			{
				// Uri.Segments keep their trailing slash, as in "attachments/", so the slash is
				// stripped before comparing.
				string segment = urlSegment.Replace("/", "");

				if (string.Equals(lastSegment, "attachments", StringComparison.InvariantCultureIgnoreCase))
				{
					attachmentUuid = segment;
					break;
				}

				lastSegment = segment;
			}

			attachmentFileName = HttpUtility.ParseQueryString(uri.Query).Get("fileName");
		}

		/// <summary>
		/// The user-defined resolver is always asked with Rtf wherever a mapping says XHtml.
		/// </summary>
		private PropertyTypeKind GetPropertyTypeKindForUserDefinedPropertyResolver(
			PropertyTypeKind propertyTypeKind)
		{
			if (propertyTypeKind == PropertyTypeKind.XHtml)
			{
				return PropertyTypeKind.Rtf;
			}

			return propertyTypeKind;
		}

		/// <summary>
		/// Writes a user-defined property when the resolver can handle it under the adjusted kind.
		/// XHtml string values get their images inlined and are converted to RTF in the context's
		/// default font; every other value is written unchanged.
		/// </summary>
		private void UpdateUserDefinedPropertyValue(RiaSession session,
			AzureDevOpsRestApiService restApiService,
			AdditionalRestApiConfiguration azureConfiguration,
			Project project, Requirement requirement, WorkItem azureWorkItem,
			RestApiArtifactPropertyMappingConfiguration propertyMapping, object fieldValue,
			List<string> synchronizationMessages)
		{
			if (_userDefinedPropertyResolver == null)
			{
				_userDefinedPropertyResolver = new UserDefinedPropertyResolver(session);
			}

			if (!_userDefinedPropertyResolver.CanResolveProperty(requirement, propertyMapping.MappedPropertyName,
				    GetPropertyTypeKindForUserDefinedPropertyResolver(propertyMapping.PropertyTypeKind)))
			{
				return;
			}

			string htmlValue;
			if (propertyMapping.PropertyTypeKind == PropertyTypeKind.XHtml)
			{
				htmlValue = fieldValue as string;
				if (htmlValue != null)
				{
					FontViewData defaultFontForContext =
						DefaultFontService.GetDefaultFontForContext(session, requirement);
					htmlValue = LoadAndReplaceEmbeddedImagesInHtml(restApiService, azureConfiguration, htmlValue,
						synchronizationMessages);

					string rtfValue = RtfConverter.ConvertFromHtml(htmlValue, defaultFontForContext.FontFamily,
						defaultFontForContext.FontSize);
					_userDefinedPropertyResolver.SetPropertyValue(requirement, propertyMapping.MappedPropertyName,
						rtfValue);
					return;
				}
			}

			_userDefinedPropertyResolver.SetPropertyValue(requirement, propertyMapping.MappedPropertyName, fieldValue);
		}

		/// <summary>
		/// Splits "type|property" into its two parts. Any other number of non-empty parts leaves
		/// typeName null and propertyName as the whole input. Example: "T|P" gives "T" and "P",
		/// while "P" gives null and "P".
		/// </summary>
		private void GetTypeAndPropertyNameFromMappedPropertyName(string mappedPropertyName, out string typeName,
			out string propertyName)
		{
			typeName = null;
			propertyName = mappedPropertyName;

			string[] splittedMappingKey =
				mappedPropertyName.Split(new[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
			if (splittedMappingKey.Length == 2)
			{
				typeName = splittedMappingKey[0];
				propertyName = splittedMappingKey[1];
			}
		}

		/// <summary>
		/// Reverse of GetEnumValueFromPropertyTypeValue: maps an Azure key to the Objectif value
		/// name of the first matching value mapping. When none matches, it adds a warning and
		/// returns null.
		/// </summary>
		private string GetMappedEnumValueFromFieldValue(
			RestApiArtifactPropertyMappingConfiguration propertyMapping,
			string fieldValue,
			List<string> synchronizationMessages)
		{
			RestApiArtifactPropertyValueMappingConfiguration valueMapping = propertyMapping.PropertyValueMappings
				.FirstOrDefault(v => v.SourceKey == fieldValue);

			if (valueMapping != null)
			{
				return valueMapping.MappedPropertyValueName;
			}

			string detailMessage = GetMessageExceptionString(
				"AzureSynchronization_Warning_MappedEnumValueNotFound",
				fieldValue,
				propertyMapping.SourceName);

			_logger.Info(LocalizationManager.Instance.LocalizeString(detailMessage));
			synchronizationMessages.Add(detailMessage);
			return null;
		}

		/// <summary>
		/// Moves the requirement to the state whose name matches the Azure value, ignoring case.
		/// The state machine comes from the current state or, failing that, from the element's
		/// context; without one the change is only logged. An unknown state name is logged and
		/// thrown.
		/// </summary>
		private void UpdateRequirementState(RiaSession session,
			Project project,
			Requirement requirement,
			WorkItem azureWorkItem,
			string newStateName)
		{
			// Try to get state machine from requirement current state
			IStateMachine requirementStateMachine = requirement.Instance.CurrentState == null
				? null
				: requirement.Instance.CurrentState.StateMachine;

			// If no current state was found, try fallback to context state machine
			if (requirementStateMachine == null)
			{
				requirementStateMachine = requirement.Instance.GetContextStateMachine(session, project);
			}

			if (requirementStateMachine == null)
			{
				_logger.WarnFormat(string.Format("Requirement {0} has no state machine assigned.", requirement.Name));
				return;
			}

			IState newState = requirementStateMachine.States.OfType<IState>()
				.FirstOrDefault(state =>
					state.Name.Equals(newStateName, StringComparison.InvariantCultureIgnoreCase));
			if (newState == null)
			{
				string detailMessage = GetMessageExceptionString(
					"AzureSynchronization_Error_StateNotFound",
					newStateName, requirementStateMachine.Name);
				AddLogEntry(session, false, requirement, azureWorkItem,
					RestApiSynchronisationResultKind.SkippedDueToAnError, detailMessage, null);
				throw new Exception(detailMessage);
			}

			// Nothing runs when the requirement is already in the target state, so repeated
			// imports do not trigger exit or entry actions again.
			if (requirement.Instance.CurrentState != newState)
			{
				if (requirement.Instance.CurrentState != null)
				{
					ProcessStateMachineComponent.ProcessStateMachineInterpreterServer.ActionHandler.ExecuteActions(
						session,
						requirement.Instance, null, InvokeType.ExitStateAction);
				}

				requirement.Instance.CurrentState = newState;

				InitActionsForInitialState(session, requirement.Instance);
			}
		}

		/// <summary>
		/// Registers the new state's entry actions, followed by its state actions, to run from
		/// BeforeOperationCompletedEvent for the given element, while exit actions of the old state
		/// have already run immediately.
		/// </summary>
		private static void InitActionsForInitialState(RiaSession session, IElement contextElement)
		{
			session.BeforeOperationCompletedEvent += delegate
			{
				ProcessStateMachineComponent.ProcessStateMachineInterpreterServer.ActionHandler.ExecuteActions(session,
					contextElement, null, InvokeType.EntryStateAction);
				ProcessStateMachineComponent.ProcessStateMachineInterpreterServer.ActionHandler.ExecuteActions(session,
					contextElement, null, InvokeType.StateAction);
			};
		}

		/// <summary>
		/// Imports attachments only when attachment synchronization is enabled and a directory
		/// product is configured to store the files. Every current Azure attachment is created or
		/// refreshed first, and then the stale relations are removed.
		/// </summary>
		private void ImportRequirementAttachments(RiaSession session,
			AzureDevOpsRestApiService restApiService,
			AdditionalRestApiConfiguration azureConfiguration,
			RestApiConfiguration configuration,
			Project project,
			Requirement requirement,
			WorkItem azureWorkItem,
			List<string> synchronizationMessages,
			IStereoType requirementAttachRshipStereoType,
			IPropertyType requirementAttachRshipAzureIdPropertyType)
		{
			if (!configuration.IsAttachmentSynchronizationEnabled || configuration.DirectoryProduct == null)
			{
				return;
			}

			List<WorkItemAttachmentRelationAttributes> syncronizedAttachments =
				GetWorkItemAttachments(azureWorkItem);

			foreach (WorkItemAttachmentRelationAttributes attachmentAttributes in syncronizedAttachments)
			{
				CreateOrUpdateFileProduct(session, restApiService, configuration, azureConfiguration, project,
					requirement, azureWorkItem, attachmentAttributes, requirementAttachRshipStereoType,
					synchronizationMessages);
			}

			// Sync removed attachments
			RemoveUnsychronizedAttachRships(session, configuration, syncronizedAttachments, requirement);
		}

		/// <summary>
		/// Collects the attachment relations of a work item: "AttachedFile" relations that have
		/// attributes and an attachment id in their URL. Index is the position in the full
		/// Relations array, counting other relation kinds too; for Relations [link, file], the file
		/// gets index 1.
		/// </summary>
		private List<WorkItemAttachmentRelationAttributes> GetWorkItemAttachments(WorkItem azureWorkItem)
		{
			var syncronizedAttachments = new List<WorkItemAttachmentRelationAttributes>();

			if (azureWorkItem.Relations != null && azureWorkItem.Relations.Any())
			{
				for (var i = 0; i < azureWorkItem.Relations.Length; i++)
				{
					WorkItemRelation relation = azureWorkItem.Relations[i];
					if (relation.Rel != "AttachedFile")
					{
						continue;
					}

					if (relation.Attributes == null)
					{
						continue;
					}

					// Only accept attachments with format ".../attachments/{uuid}?fileName={filename}"
					// Ignore non-file attachments like "https://azuredev.example/work-items/{id}"
					GetAttachmentUuidAndNameFromUrl(relation.Url, out string uuid, out string name);
					if (string.IsNullOrWhiteSpace(uuid))
					{
						continue;
					}

					// The raw attributes are deserialized and then completed with the id taken
					// from the URL, the URL itself and the relation index.
					var attachmentAttributes = _jsonSerializer
						.Deserialize<WorkItemAttachmentRelationAttributes>(relation.Attributes.ToString());
					attachmentAttributes.Uuid = uuid;
					attachmentAttributes.Url = relation.Url;
					attachmentAttributes.Index = i;

					syncronizedAttachments.Add(attachmentAttributes);
				}
			}

			return syncronizedAttachments;
		}

		/// <summary>
		/// Downloads one attachment and attaches it to the requirement. A relation already carrying
		/// the same "AzureId" gets its file content replaced. Otherwise, a file in the directory
		/// product with the same name and MD5 checksum is reused, or a new file is created. A
		/// failed download adds a warning, and empty content is ignored.
		/// </summary>
		private void CreateOrUpdateFileProduct(RiaSession session,
			AzureDevOpsRestApiService restApiService,
			RestApiConfiguration configuration,
			AdditionalRestApiConfiguration azureConfiguration,
			Project project,
			Requirement requirement,
			WorkItem azureWorkItem,
			WorkItemAttachmentRelationAttributes attachmentAttributes,
			IStereoType requirementAttachRshipStereoType, List<string> synchronizationMessages)
		{
			byte[] attachmentContent = null;
			try
			{
				attachmentContent = restApiService.WorkItemService.GetAttachmentContent(azureConfiguration.ProjectId,
					attachmentAttributes.Uuid, attachmentAttributes.Name);
			}
			catch (Exception e)
			{
				string detailMessage = GetMessageExceptionString(
					"AzureSynchronization_Warning_LoadingAttachmentFailed", attachmentAttributes.Url);
				_logger.Warn(LocalizationManager.Instance.LocalizeString(detailMessage), e);
				synchronizationMessages.Add(detailMessage);
				return;
			}

			if (attachmentContent == null || attachmentContent.Length == 0)
			{
				return;
			}

			var attachmentStream = new MemoryStream(attachmentContent);

			RequirementAttachRship attachRship = requirement.RequirementAttachRships
				.FirstOrDefault(rship =>
					rship.Instance.GetPropertyValueAsString("AzureId", project) ==
					attachmentAttributes.Uuid);

			if (attachRship != null)
			{
				IcsFileService.UpdateExistingFileProduct(session,
					attachRship.FileProduct,
					attachmentStream);
			}
			else
			{
				IEnumerable<FileProduct> existingAttachments = configuration.DirectoryProduct.OwnedElements
					.Where(e => e is FileProduct)
					.Select(e => e as FileProduct);

				// The content is copied into a second stream so it can be hashed and then read
				// again for a new file; the position is reset after the copy and again after
				// hashing.
				using (MD5 md5 = MD5.Create())
				{
					Stream copyStream = new MemoryStream();
					attachmentStream.CopyTo(copyStream);
					copyStream.Position = 0;

					// BitConverter.ToString yields uppercase hex pairs joined by dashes, such as
					// "0A-1B-...", and this string is compared with FileProduct.Checksum.
					string attachmentChecksum = BitConverter.ToString(md5.ComputeHash(copyStream));
					copyStream.Position = 0;

					FileProduct synchronizedFile = existingAttachments.FirstOrDefault(f =>
						f.Name == attachmentAttributes.Name && f.Checksum == attachmentChecksum);

					if (synchronizedFile == null)
					{
						synchronizedFile = IcsFileService.CreateFileProductWithNameCheck(session,
							attachmentAttributes.Name,
							copyStream,
							configuration.DirectoryProduct);
					}
					else
					{
						RequirementAttachRship rshipWithSameContent =
							requirement.RequirementAttachRships.FirstOrDefault(rship =>
								rship.FileProduct == synchronizedFile);

						if (rshipWithSameContent != null)
						{
							// There is already an attach rship with a file product with the same content
							// of the attachment. --> No new product needed, because the content is the same
							// Only update the AzureId, in case that it was changed in Azure.
							rshipWithSameContent.Instance.SetPropertyValueAsString(session,
								"AzureId", attachmentAttributes.Uuid, configuration.Project);
							session.SaveOrUpdate(rshipWithSameContent);
							return;
						}
					}

					// A new relation ties the requirement to the file and stores the Azure
					// attachment id so that later imports find it by "AzureId".
					attachRship = new RequirementAttachRship(session);
					attachRship.SetOwnerWrapper(requirement);

					attachRship.Requirement = requirement;
					attachRship.FileProduct = synchronizedFile;
					attachRship.Name = string.Empty;
					attachRship.StereoType = requirementAttachRshipStereoType;
					attachRship.Instance.SetPropertyValueAsString(session,
						"AzureId", attachmentAttributes.Uuid, configuration.Project);

					session.SaveOrUpdate(attachRship);
				}
			}
		}

		/// <summary>
		/// Deletes relations whose "AzureId" is set but no longer among the work item's current
		/// attachment ids; relations without an "AzureId" are kept. The relation list is copied
		/// with ToList before the loop, so the deletions do not run against the collection being
		/// enumerated.
		/// </summary>
		private static void RemoveUnsychronizedAttachRships(RiaSession session,
			RestApiConfiguration configuration,
			List<WorkItemAttachmentRelationAttributes> synchronizedAttachments,
			Requirement importedRequirement)
		{
			List<string> synchronizedAttachmentIds = synchronizedAttachments.Select(x => x.Uuid).ToList();

			foreach (RequirementAttachRship attachRship in importedRequirement.RequirementAttachRships.ToList())
			{
				string attachRshipIdValue = attachRship.Instance.GetPropertyValueAsString(
					"AzureId",
					configuration.Project);
				if (!string.IsNullOrWhiteSpace(attachRshipIdValue) &&
				    !synchronizedAttachmentIds.Contains(attachRshipIdValue))
				{
					session.Delete(attachRship);
				}
			}
		}
	}
}
