/*
 * Maps an ObjectifTaskConfiguration entity to and from the dialog view data used to edit a
 * scheduled task. CopyFromEntity fills the view data from an existing configuration, or with
 * defaults when the entity is null. It also builds the list of tasks offered for the owning
 * project or organization and, when a context element is set, that element's document templates.
 * CopyToEntity writes the dialog values back, clears LastExecution when timing changes, and
 * inserts, swaps or updates the executed extension before saving. CreateEntity attaches a new
 * configuration to its Organization or Project parent, unwrapping domain entity wrappers first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using NHibernate.Linq;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDataServices
{
	/// <summary>
	/// Basisklasse für Sichtenfabrik für 'ObjectifTaskConfigurationDialogData'.
	/// </summary>
	public class ObjectifTaskConfigurationDialogDataService :
		EntityViewDataServiceBase<ObjectifTaskConfigurationDialogData, ObjectifTaskConfiguration>
	{
		/// <summary>
		/// Wird von der Basisklasse aufgerufen, um den diese Klasse erweiternden Code auszuführen.
		/// Hier können Eigenschaften des View Data Objekts mit Werten der aktuellen Sitzung oder der Entität befüllt werden.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session,
			ObjectifTaskConfigurationDialogData resultViewData, object parentEntity,
			ObjectifTaskConfiguration sourceEntity, Type entityType, int depth,
			IEnumerable<Filter> filter)
		{
			// Child view data is queried one level shallower; Math.Max keeps this at 0 instead of
			// going negative, e.g. depth 2 gives 1 and depth 0 gives 0.
			var nextDepth = Math.Max(0, depth - 1);

			// Liste der verfügbaren ObjectifTasks ermitteln und ViewData befüllen
			IEnumerable<IObjectifTask> availableTasks = new List<IObjectifTask>();

			// The context that decides which tasks are offered is the entity's Project first, then
			// its Organization, and otherwise the session's context or default, which is what a
			// new configuration (null entity) always gets.
			var objectifTaskContextKind = sourceEntity?.Project ??
			                              (sourceEntity?.Organization ?? session.GetContextOrDefault());

			// Each branch keeps only tasks whose TaskContextKind flags include the matching kind
			// and whose required service resolves; a task flagged for both kinds is offered under
			// either context.
			if (objectifTaskContextKind is Project)
			{
				availableTasks =
					ObjectifTaskFactory.GetAvailableObjectifTasks(task =>
						task.TaskContextKind.HasFlag(TaskContextKind.Project) &&
						IsServiceAvailable(session, task));

			}
			else if (objectifTaskContextKind is Organization)
			{
				availableTasks =
					ObjectifTaskFactory.GetAvailableObjectifTasks(task =>
						task.TaskContextKind.HasFlag(TaskContextKind.Organization) &&
						IsServiceAvailable(session, task));
			}
			else
			{
				// Any other context, including null, offers no tasks at all.
				availableTasks = Enumerable.Empty<IObjectifTask>();
			}

			// Defaults for a new configuration: empty XML and error log, and a start at midnight
			// of the next local day, e.g. opening the dialog at 15:30 gives 00:00 of the following
			// day.
			if (sourceEntity == null)
			{
				resultViewData.ExtendedTaskConfigurationAsXml = string.Empty;
				resultViewData.Start = DateTime.Now.Date.AddDays(1);
				resultViewData.ErrorLog = string.Empty;
			}

			// Evaluated on every call, for new and existing configurations alike, from the
			// machine's network domain.
			resultViewData.IsOneMinuteIntervalAllowed = IsOneMinuteIntervalAllowed();

			// Kept for the template lookup at the end; it is null for a new configuration, so no
			// template list is built then.
			var contextElement = sourceEntity?.ContextElement;
			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				// Grandchild counts are only fetched at depth 1 and handed to the extension query;
				// at any other depth null is passed.
				if (depth == 1)
				{
					var entityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, entityId);
				}

				resultViewData.Name = sourceEntity.Name;
				resultViewData.Start = sourceEntity.Start;
				resultViewData.End = sourceEntity.End;
				resultViewData.Interval = sourceEntity.Interval;
				resultViewData.TaskTypeFullName = sourceEntity.TaskTypeFullName;
				resultViewData.ExtendedTaskConfigurationAsXml = sourceEntity.ExtendedTaskConfigurationAsXml;
				resultViewData.ErrorLog = sourceEntity.ErrorLog;
				resultViewData.Disabled = sourceEntity.Disabled;
				resultViewData.LastExecution = sourceEntity.LastExecution;
				// Ids are only set when the reference exists; otherwise the view data keeps
				// whatever value it already had.
				if (sourceEntity.GeneratedDocumentTemplate != null)
				{
					resultViewData.GeneratedDocumentTemplateId =
						EntityService.GetEntityId(session, sourceEntity.GeneratedDocumentTemplate);
				}

				if (sourceEntity.ContextElement != null)
				{
					resultViewData.ContextElementId =
						EntityService.GetEntityId(session, sourceEntity.ContextElement);

					resultViewData.ContextElementName = sourceEntity.ContextElement.Name;

				}

				if (sourceEntity.ExecutedExtension != null)
				{
					resultViewData.ExecutedExtension =
						ViewDataServiceFactory.QueryViewData<ObjectifTaskConfigurationExtensionViewData>(
							session, sourceEntity.ExecutedExtension, nextDepth, filter, grandChildCounts);
				}

				// The owner id prefers Organization over Project, the reverse of the order used
				// for the task context above.
				if (sourceEntity.Organization != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Organization);
				}
				else if (sourceEntity.Project != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Project);
				}
			}
			else
			{
				// For a new configuration the owner is the parent passed in, and a fresh extension
				// view data is initialized against that parent.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}

				resultViewData.ExecutedExtension =
					ViewDataServiceFactory.InitViewData<ObjectifTaskConfigurationExtensionViewData>(session,
						parentEntity, nextDepth, filter);
			}

			// Available tasks are mapped at the full depth, not at nextDepth.
			resultViewData.AvailableTasks =
				ViewDataServiceFactory.QueryViewDataCollection<AvailableTaskData>(session, availableTasks, depth,
					filter);

			if (contextElement != null)
			{
				resultViewData.TaskAvailableGeneratedDocumentTemplatesList =
					ViewDataServiceFactory.QueryViewData<TaskAvailableGeneratedDocumentTemplatesListViewData>(session,
						contextElement, nextDepth, filter);
			}
		}

		/// <summary>
		/// A task with a null, empty or whitespace service name is always available; otherwise it
		/// counts only if the session can resolve a model service of that name, and the resolved
		/// service is discarded.
		/// </summary>
		private bool IsServiceAvailable(RiaSession session, IObjectifTask task)
		{
			if (String.IsNullOrWhiteSpace(task.Service))
			{
				return true;
			}
			
			return ModelServiceFactory.TryGetModelService(session, task.Service, out _);
		}

		/// <summary>
		/// Wird von der Basisklasse aufgerufen, um den diese Klasse erweiternden Code auszuführen.
		/// Hier können beliebige Änderungen am View Data Objekt vorgenommen werden.
		/// </summary>
		protected override void AfterCopyFromEntity(RiaSession session,
			ObjectifTaskConfigurationDialogData resultViewData, object parentEntity,
			ObjectifTaskConfiguration sourceEntity, Type entityType, int depth,
			IEnumerable<Filter> filter)
		{
			// Wird die View Data Instanz neu erzeugt, muss explizit die Erweiterung im View Data gesetzt werden
			if (sourceEntity == null)
			{
				// New instances end up with no extension, replacing the one initialized in
				// CopyFromEntity.
				resultViewData.ExecutedExtension = null;
			}
		}

		/// <summary>
		/// Wird von der Basisklasse aufgerufen, um den diese Klasse erweiternden Code auszuführen.
		/// Hier können Eigenschaften des Entitäts-Objekts mit Werten der aktuellen Sitzung oder des View Datas befüllt werden.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, ObjectifTaskConfiguration targetEntity,
			ObjectifTaskConfigurationDialogData sourceViewData)
		{
			// Änderung der Konfiguration erfordert das Zurücksetzen der Ausführung
			if (targetEntity.Interval != sourceViewData.Interval || targetEntity.Start != sourceViewData.Start)
			{
				// Only Interval and Start are compared; changing End, Name, the task type or the
				// XML keeps the previous LastExecution.
				targetEntity.LastExecution = null;
			}

			// Temporäre Erweiterung wieder auf Kein Feldinhalt setzen
			if (sourceViewData.ExecutedExtension != null && String.IsNullOrEmpty(sourceViewData.ExecutedExtension.Id))
			{
				// An extension view data without an Id counts as none; the incoming view data is
				// changed here, and the entity's extension is then cleared below.
				sourceViewData.ExecutedExtension = null;
			}

			targetEntity.Name = sourceViewData.Name;
			targetEntity.Start = sourceViewData.Start;
			targetEntity.End = sourceViewData.End;
			targetEntity.Interval = sourceViewData.Interval;
			targetEntity.TaskTypeFullName = sourceViewData.TaskTypeFullName;
			targetEntity.ExtendedTaskConfigurationAsXml = sourceViewData.ExtendedTaskConfigurationAsXml;
			targetEntity.Disabled = sourceViewData.Disabled;
			// Both references are replaced on every save by looking up the ids carried in the view
			// data.
			targetEntity.ContextElement =
				EntityService.QueryEntity<IElement>(session, sourceViewData.ContextElementId);
			targetEntity.GeneratedDocumentTemplate =
				EntityService.QueryEntity<AvailableDocumentTemplateForStereotype>(session,
					sourceViewData.GeneratedDocumentTemplateId);

			if (sourceViewData.ExecutedExtension == null)
			{
				targetEntity.ExecutedExtension = null;
			}
			else if (sourceViewData.ExecutedExtension.IsTransient)
			{
				// A transient extension is inserted first and then loaded by its new id, so the
				// configuration references the persisted entity.
				var executedExtensionId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.ExecutedExtension);
				targetEntity.ExecutedExtension = EntityService.QueryEntity<Extension>(session, executedExtensionId);
			}
			else
			{
				// A persisted extension is only re-queried when the entity has none or holds a
				// different one; its view data changes are applied in both cases.
				if (targetEntity.ExecutedExtension == null ||
				    sourceViewData.ExecutedExtension.EntityId != EntityService.GetEntityId(session, targetEntity.ExecutedExtension))
				{
					targetEntity.ExecutedExtension =
						EntityService.QueryEntity<Extension>(session, sourceViewData.ExecutedExtension.EntityId);
				}

				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.ExecutedExtension);
			}

			// Saved after the extension is resolved so the configuration points at an inserted
			// entity.
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Wird von der Basisklasse aufgerufen, um zu ermitteln, ob Versionsunterschiede zwischen der 
		/// in der View Data und in der Datenbank zum Verlust von änderungen führen können. 
		/// </summary>
		protected override bool IgnoreVersionConflicts => true;

		/// <summary>
		/// Wird von der Basisklasse aufgerufen, wenn die Entität erzeugt werden soll.
		/// Überschreiben Sie die Methode für eine spezielle Initialisierung.
		/// </summary>
		protected override ObjectifTaskConfiguration CreateEntity(RiaSession session, object parentEntity,
			ObjectifTaskConfigurationDialogData sourceViewData)
		{
			// Reuses the parent-based overload so the new configuration is already attached to its
			// owner, then gives it an empty error log.
			var entity = CreateEntity(session, parentEntity);
			entity.ErrorLog = string.Empty;
			return entity;
		}

		protected override ObjectifTaskConfiguration CreateEntity(RiaSession session, object parentEntity)
		{
			ObjectifTaskConfiguration objectifTaskConfiguration = null;
			// Organization and Project parents get the new configuration added to their
			// collection; a wrapper is unwrapped and handled recursively; any other parent yields
			// null.
			if (parentEntity is Organization)
			{
				var organization = (Organization) parentEntity;
				objectifTaskConfiguration = new ObjectifTaskConfiguration();
				organization.AddItemToObjectifTaskConfigurations(objectifTaskConfiguration);
			}
			else if (parentEntity is Project)
			{
				var project = (Project) parentEntity;
				objectifTaskConfiguration = new ObjectifTaskConfiguration();
				project.AddItemToObjectifTaskConfigurations(objectifTaskConfiguration);
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				objectifTaskConfiguration =
					CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
			}

			return objectifTaskConfiguration;
		}

		/// <summary>
		/// Reads the machine's DNS domain name; any exception while reading it leaves the name
		/// empty.
		/// </summary>
		internal static bool IsOneMinuteIntervalAllowed()
		{
			var domainName = String.Empty;
			try
			{
				var ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
				domainName = ipGlobalProperties.DomainName;
			}
			catch
			{
				//don't care
			}

			// True only when the domain equals the fixed name ignoring case, so an empty or null
			// domain, or a failed lookup, gives false.
			return domainName != null && domainName.Equals("ixtevo.local", StringComparison.InvariantCultureIgnoreCase);
		}
	}
}
