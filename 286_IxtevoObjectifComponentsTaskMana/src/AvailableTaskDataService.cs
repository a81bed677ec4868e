using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewDataServices
{
	/// <summary>
	/// Basisklasse für Sichtenfabrik für 'AvailableTaskData'.
	/// </summary>
	public class AvailableTaskDataService :
		EntityViewDataServiceBase<AvailableTaskData, object>
	{
		/// <summary>
		/// Wird von der Basisklasse aufgerufen, um den diese Klasse erweiternden Code auszuführen.
		/// Hier können Eigenschaften des View Data Objekts mit Werten der aktuellen Sitzung oder der Entität befüllt werden.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session,
			AvailableTaskData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth,
			IEnumerable<Filter> filter)
		{
			// Sources that are not an IObjectifTask leave the view data at its defaults.
			if (sourceEntity is IObjectifTask task)
			{
				resultViewData.TaskTypeFullName = task.FullName;
				resultViewData.SupportsExtendedTaskConfigurationAsXml = task.SupportsExtendedTaskConfigurationAsXml;
				resultViewData.DefaultExtendedTaskConfigurationAsXml = task.DefaultExtendedTaskConfigurationAsXml;
				resultViewData.ContextEntityTypeFullName = task.ContextEntityTypeFullName;
				// Set to empty first so it stays defined when the task has no context type or no
				// stereotype matches.
				resultViewData.ContextEntityDefaultStereotypeHierarchy = string.Empty;
				resultViewData.UseSimpleDialogForSelectContextElement = task.UseSimpleDialogForSelectContextElement;

				var filters = task.GetSelectContextElementDialogFilters();
				// Filters are serialized to XML only when some exist; otherwise
				// SelectContextElementDialogFilters is left unset.
				if (filters != null && filters.Any())
				{
					resultViewData.SelectContextElementDialogFilters = filters.Select(f => f.ToXml()).ToList();
				}

				//hier wird der Default Stereotypenname abgefragt dem anschließend der Pfad zum Stereotyp entnommen wird
				//z.B. Organisation.Referat.Workgroup - wird beim Context Element Selektor als Default Stereotyp Filter verwendet
				if (!String.IsNullOrEmpty(task.ContextEntityTypeFullName))
				{
					// A failed lookup keeps the hierarchy empty instead of raising an error.
					if (IStereoTypeExtension.TryGetStereoTypeFromObjectiFType(session, task.ContextEntityTypeFullName, out var stereoType))
					{
						resultViewData.ContextEntityDefaultStereotypeHierarchy =
							stereoType.GetStereoTypeHierarchy(session);
					}
				}
			}

		}
	}
}
