using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Extensions
{
	/// <summary>
	/// Generates and handles dynamic commands for creating Customized Views based on a given context.
	/// </summary>
	public class ShowCustomizedViewWithContextExtension
	{
		private const string QueryViewsServiceId = "Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryRiaServices.TreeQueryService";
		private const string IsTargetQueryViewsOperationId = "QueryAvailableViewsWhereContextIsTarget";
		private const string IsSourceQueryViewsOperationId = "QueryAvailableViewsWhereContextIsSource";
		private const string IsSourceOrTargetQueryViewsOperationId = "QueryAvailableViewsWhereContextIsSourceOrTarget";

		/// <summary>
		/// Dynamic creation of commands. The available Customized View Types are determined in a RIA/RRE query.
		/// Context elements are Targets.
		/// </summary>
		/// <param name="contextViewModel">Current context, e.g. the current document contents host viewmodel which contains a query</param>
		/// <param name="devianceEntityId">The entityid of the context element.</param>
		/// <param name="filterContextFromResults">Filter the context element from the result list.</param>
		/// <param name="availableCvtModel">Output parameter, where the available Customized View Types are returned.</param>
		/// <returns>
		/// A list of the dynamic commands, while each handles one available Customized View Type.
		/// </returns>
		public virtual IEnumerable<DynamicViewModelCommand> GetDynamicCommandsWhereContextIsTarget(ViewModel contextViewModel, EntityId devianceEntityId, bool filterContextFromResults, out AvailableCustomizedViewTypesModel availableCvtModel)
		{
			return GetDynamicCommands(contextViewModel, devianceEntityId, filterContextFromResults, IsTargetQueryViewsOperationId, out availableCvtModel);
		}

		/// <summary>
		/// Dynamic creation of commands. The available Customized View Types are determined in a RIA/RRE query.
		/// Context elements are Sources.
		/// </summary>
		/// <param name="contextViewModel">Current context, e.g. the current document contents host viewmodel which contains a query</param>
		/// <param name="devianceEntityId">The entityid of the context element.</param>
		/// <param name="filterContextFromResults">Filter the context element from the result list.</param>
		/// <param name="availableCvtModel">Output parameter, where the available Customized View Types are returned.</param>
		/// <returns>
		/// A list of the dynamic commands, while each handles one available Customized View Type.
		/// </returns>
		public virtual IEnumerable<DynamicViewModelCommand> GetDynamicCommandsWhereContextIsSource(ViewModel contextViewModel, EntityId devianceEntityId, bool filterContextFromResults, out AvailableCustomizedViewTypesModel availableCvtModel)
		{
			return GetDynamicCommands(contextViewModel, devianceEntityId, filterContextFromResults, IsSourceQueryViewsOperationId, out availableCvtModel);
		}

		/// <summary>
		/// Dynamic creation of commands. The available Customized View Types are determined in a RIA/RRE query.
		/// 
		/// Context elements can be Target or Source.
		/// </summary>
		/// <param name="contextViewModel">Current context, e.g. the current document contents host viewmodel which contains a query</param>
		/// <param name="devianceEntityId">The entityid of the context element.</param>
		/// <param name="filterContextFromResults">Filter the context element from the result list.</param>
		/// <param name="availableCvtModel">Output parameter, where the available Customized View Types are returned.</param>
		/// <returns>
		/// A list of the dynamic commands, while each handles one available Customized View Type.
		/// </returns>
		public virtual IEnumerable<DynamicViewModelCommand> GetDynamicCommandsWhereContextIsSourceOrTarget(ViewModel contextViewModel, EntityId devianceEntityId, bool filterContextFromResults, out AvailableCustomizedViewTypesModel availableCvtModel)
		{
			return GetDynamicCommands(contextViewModel, devianceEntityId, filterContextFromResults, IsSourceOrTargetQueryViewsOperationId, out availableCvtModel);
		}

		/// <summary>
		/// Shared worker for the three public entry points, which differ only in the service
		/// operation they pass. The out model is null whenever an empty list comes back before the
		/// query runs or when the query returns no model of the expected type.
		/// </summary>
		protected virtual IEnumerable<DynamicViewModelCommand> GetDynamicCommands(ViewModel contextViewModel, EntityId devianceEntityId, bool filterContextFromResults, string queryViewsOperationId, out AvailableCustomizedViewTypesModel availableCvtModel)
		{
			availableCvtModel = null;
			// Set before the guards so that every early return leaves the out parameter at null
			// rather than unassigned.
			if (contextViewModel == null || devianceEntityId == null)
			{
				return Enumerable.Empty<DynamicViewModelCommand>();
			}

			// Only activities and packages get commands; any other entity type, including
			// Artifact, yields an empty list and null for the out model.
			if (devianceEntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity" &&
			  devianceEntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage") 
			{
				return Enumerable.Empty<DynamicViewModelCommand>();
			}

			var filterList = new List<ViewModel>();
			// The result is cast with "as", so a service answer of any other type is treated the
			// same as no answer.
			availableCvtModel = ViewModelService.ExecuteOperation(QueryViewsServiceId, queryViewsOperationId, contextViewModel, devianceEntityId, Enumerable.Empty<ViewModel>(), filterList) as AvailableCustomizedViewTypesModel;

			if (availableCvtModel == null)
			{
				return Enumerable.Empty<DynamicViewModelCommand>();
			}

			// Only the Customized View Types are filtered here; matching query instances stay in
			// the result.
			if (filterContextFromResults)
			{
				// The list is copied with ToList because items are removed from the model while
				// iterating, and removing from the live collection would invalidate the
				// enumerator.
				foreach (var item in availableCvtModel.AvailableCustomizedViewTypes.ToList())
				{
					// The comparison ignores the version, so any version of the view the context
					// was opened from is excluded.
					if (item.EntityId.EqualsIgnoreVersion(contextViewModel.QueryId))
					{
						availableCvtModel.RemoveItemFromAvailableCustomizedViewTypes(item);
					}
				}
			}

			return BuildDynamicCommands(contextViewModel, devianceEntityId, availableCvtModel);
		}

		/// <summary>
		/// Creates "dynamic proceed commands". There are two use cases, showing specific Customized View Type results or specific Query
		/// instance results.
		/// Depending on the type of the available element, the commands are tailored.
		/// </summary>
		/// <param name="contextViewModel">The current ViewModel. Is the reference point for a chain of View</param>
		/// <returns>List of dynamic commands which show QueryInstances and CustomizedViewTypes.</returns>
		public virtual IEnumerable<DynamicViewModelCommand> BuildDynamicCommands(ViewModel contextViewModel, EntityId devianceEntityId, AvailableCustomizedViewTypesModel availableCustomizedViewModel)
		{
			// Customized View Types come first in the list, followed by query instances, and the
			// menu shows them in this order. The command kind string tells the two groups apart.
			var commands = availableCustomizedViewModel.AvailableCustomizedViewTypes
													   .Select(view => new DynamicProceedToNextViewCmd(
													  	view.EntityId.Id,
													  	view.Name,
													  	"CustomizedViewType",
													  	viewModelToShow => QueryCustomizedViewType(view, view.EntityId),
													  	ShowDialog,
													  	this)).ToList();

			commands.AddRange(availableCustomizedViewModel.AvailableQueryInstances
										         .Select(view => new DynamicProceedToNextViewCmd(
									             	view.EntityId.Id,
									             	view.Name,
									             	"QueryInstance",
									             	viewModelToShow => QueryQueryInstance(view, view.EntityId),
									             	ShowDialog,
									             	this)));

			return commands;
		}

		/// <summary>
		/// Helper method for querying the results of a Customized View Type.
		/// </summary>
		/// <param name="viewModelToShow">The current ViewModel</param>
		/// <param name="devianceEntityId">The necessary (execution) filter for the queried Customized View Type</param>
		/// <returns>Results of the Customized View Type query</returns>
		public ViewModel QueryCustomizedViewType(ViewModel viewModelToShow, EntityId devianceEntityId)
		{
			ViewModel contextViewModel;
			// The workspace of the element is opened first. If that fails, no query runs and null
			// is returned, which ShowDialog then skips.
			var success = Objectif.Components.CoreComponent.CoreViewModels.Services.GotoDefinitionService.OpenElementWorkspace(devianceEntityId, out contextViewModel);

			if (!success)
			{
				return null;
			}
			var filterList = new List<ViewModel>();
			// The returned context view model is not used; the query runs against the view model
			// that was passed in.
			return ViewModelService.ExecuteOperation(QueryViewsServiceId, "QueryCustomizedViewType", viewModelToShow,  devianceEntityId, Enumerable.Empty<ViewModel>(), filterList);
		}

		/// <summary>
		/// Helper method for querying the results of a Query instance (e.g. ReportDataQueryInstance)
		/// </summary>
		/// <param name="viewModelToShow">The current ViewModel</param>
		/// <param name="devianceEntityId">The necessary (execution) filter for the queried Customized View Type</param>
		/// <returns>Results of the Query instance query</returns>
		public ViewModel QueryQueryInstance(ViewModel viewModelToShow, EntityId devianceEntityId)
		{
			ViewModel contextViewModel;
			var success = Objectif.Components.CoreComponent.CoreViewModels.Services.GotoDefinitionService.OpenElementWorkspace(devianceEntityId, out contextViewModel);

			if (!success)
			{
				return null;
			}
			var filterList = new List<ViewModel>();
			// Query instances go to the query grid service instead of the tree query service used
			// for Customized View Types.
			return ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.QueryComponent.QueryServices.QueryGridService", "Query", viewModelToShow, devianceEntityId, Enumerable.Empty<ViewModel>(), filterList);
		}

		public virtual void ShowDialog(ViewModel contextViewModel)
		{
			// Null results from a failed workspace open or an empty query are ignored, so nothing
			// opens.
			if (contextViewModel != null)
			{
				WpfViewService.PaneService.OpenInDocumentContentHost(contextViewModel, true, true, false);
			}
		}
	}
}
