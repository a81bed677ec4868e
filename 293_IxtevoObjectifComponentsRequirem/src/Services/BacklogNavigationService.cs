using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Extensions;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using DynamicViewModelCommand = Ixtevo.RiaFramework.RiaViewModel.Commands.DynamicViewModelCommand;
using DynamicProceedToNextViewCmd = Ixtevo.RiaFramework.RiaViewModel.Commands.DynamicProceedToNextViewCmd;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Services
{
	/// <summary>
	/// Service for requirements diagram access to backlog views.
	/// </summary>
	public static class BacklogNavigationService
	{
		/// <summary>
		/// Represents context of sync operation (for which entity sync operation is triggered)
		/// with specified customized view.
		/// </summary>
		public enum ContextRelationship
		{
			IsSource,
			IsTarget,
			IsBoth,
			Backlog,
			ComponentIntegrationSource,
			ComponentIntegrationTarget,
			AssignedTo,
			DirectReferenceProperty,
			ParentTarget
		}

		/// <summary>
		/// Command extension for getting and building available customized view types.
		/// </summary>
		private static readonly ShowCustomizedViewWithContextExtension ShowCvWithContextExtension = new ShowCustomizedViewWithContextExtension();

		/// <summary>
		/// Returns a command for each customized view which can be opened in this context (contextViewModel).
		/// </summary>
		/// <param name="contextViewModel">Context view model (view model from which command is triggered).</param>
		/// <param name="devianceEntityId">Entity with deviations.</param>
		/// <param name="contextRelationship">The contextual relationship between the context in which the command will be executed and the active customized view.</param>
		/// <param name="availableCvtModel">Available Cvt Model containing all cvt ids for requested view instances.</param>
		/// <returns></returns>
		public static IEnumerable<DynamicViewModelCommand> GetCvtOpenViewCommands(ViewModel contextViewModel, EntityId devianceEntityId, ContextRelationship contextRelationship, out AvailableCustomizedViewTypesModel availableCvtModel)
		{
			// Each branch also fills availableCvtModel, which the caching step below needs; an
			// unknown enum value throws before anything is cached.
			IEnumerable<DynamicViewModelCommand> commands;
			if (IsSourceRelationship(contextRelationship))
			{
				commands = ShowCvWithContextExtension.GetDynamicCommandsWhereContextIsSource(contextViewModel, devianceEntityId, true, out availableCvtModel);
			}
			else if (IsTargetRelationship(contextRelationship))
			{
				commands = ShowCvWithContextExtension.GetDynamicCommandsWhereContextIsTarget(contextViewModel, devianceEntityId, true, out availableCvtModel);
			}
			else if (contextRelationship == ContextRelationship.IsBoth)
			{
				commands = ShowCvWithContextExtension.GetDynamicCommandsWhereContextIsSourceOrTarget(contextViewModel, devianceEntityId, true, out availableCvtModel);
			}
			else
			{
				throw new ArgumentException("Unknown " + nameof(ContextRelationship) + " value: " + contextRelationship, nameof(contextRelationship));
			}

			// Counting enumerates the command sequence once here, and the caller enumerates it
			// again; only a single command leaves nothing to choose later, so the model is cached
			// only when a later lookup by id may need it.
			if (commands.Count() != 1)
			{ 
				// unless exactly one command is returned, we cache the view model,
				// so that the command id can be determined later without querying the server again
				ViewModelCache.CacheViewModel(availableCvtModel);
			}
			else 
			{ 
				// we do not cache the model, because it is not needed, we can just use it directly, and then remove it from cache, so it does not occupy memory
				ViewModelCache.RemoveViewModelInstanceFromCache(availableCvtModel.InstanceId);
			}

			return commands;
		}
		/// <summary>
		/// Returns the command from the corresponding available cvt view model.
		/// </summary>
		public static DynamicViewModelCommand GetCvtOpenViewCommandWithId(ViewModel contextViewModel,
			EntityId devianceEntityId,
			string commandId,
			long availableCvtId,
			ContextRelationship contextRelationship)
		{

			// When the cached model is found, the commands are rebuilt from it without another
			// server query; otherwise the query runs again and overwrites availableCvtModel.
			AvailableCustomizedViewTypesModel availableCvtModel;

			IEnumerable<DynamicViewModelCommand> commands;
			bool canGetCachedAvailableCvtModel =
				ViewModelCache.TryGetViewModel(availableCvtId, out availableCvtModel);

			if (IsSourceRelationship(contextRelationship))
			{
				commands = canGetCachedAvailableCvtModel
					? ShowCvWithContextExtension.BuildDynamicCommands(contextViewModel, devianceEntityId,
						availableCvtModel)
					: ShowCvWithContextExtension.GetDynamicCommandsWhereContextIsSource(contextViewModel,
						devianceEntityId, true, out availableCvtModel);
			}
			else if (IsTargetRelationship(contextRelationship))
			{
				commands = canGetCachedAvailableCvtModel
					? ShowCvWithContextExtension.BuildDynamicCommands(contextViewModel, devianceEntityId,
						availableCvtModel)
					: ShowCvWithContextExtension.GetDynamicCommandsWhereContextIsTarget(contextViewModel,
						devianceEntityId, true, out availableCvtModel);
			}
			else if (contextRelationship == ContextRelationship.IsBoth)
			{
				commands = canGetCachedAvailableCvtModel
					? ShowCvWithContextExtension.BuildDynamicCommands(contextViewModel, devianceEntityId,
						availableCvtModel)
					: ShowCvWithContextExtension.GetDynamicCommandsWhereContextIsSourceOrTarget(contextViewModel,
						devianceEntityId, true, out availableCvtModel);
			}
			else
			{
				throw new ArgumentException("Unknown " + nameof(ContextRelationship) + " value: " + contextRelationship, nameof(contextRelationship));
			}

			// The cached model is removed in both cases, so a second lookup with the same
			// availableCvtId falls back to querying the server.
			ViewModelCache.RemoveViewModelInstanceFromCache(availableCvtModel.InstanceId);

			// Returns null when no command carries the given id, including when the list is empty.
			return commands.FirstOrDefault(cmd => cmd.Id == commandId);
		}

		/// <summary>
		/// Returns a command for each User Story Board which can be opened in this context (contextViewModel).
		/// </summary>
		public static IEnumerable<DynamicViewModelCommand> GetUserStoryBoardOpenViewCommands(
			ViewModel contextViewModel, EntityId devianceEntityId)
		{
			return GetAndBuildScheduledRequirementsViewsOpenCommands(contextViewModel, devianceEntityId);
		}

		/// <summary>
		/// Returns the command from the corresponding User Story Board view model.
		/// </summary>
		public static DynamicViewModelCommand GetUserStoryBoardOpenViewCommandWithId(ViewModel contextViewModel,
			EntityId devianceEntityId, string commandId)
		{
			// Both boards are queried again on every call; nothing is cached between listing the
			// commands and picking one by id.
			return GetAndBuildScheduledRequirementsViewsOpenCommands(contextViewModel, devianceEntityId).FirstOrDefault(cmd => cmd.Id == commandId);
		}

		/// <summary>
		/// Gets all scheduled requirements that allow to access the user story boards from a given a requirement, and builds open view commands for these user story boards.		
		/// </summary>
		private static IEnumerable<DynamicViewModelCommand> GetAndBuildScheduledRequirementsViewsOpenCommands(ViewModel contextViewModel, EntityId devianceEntityId)
		{
			// Only activities have user story or kanban boards here; any other entity type yields
			// an empty sequence without a server call.
			if (devianceEntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")
			{
				return Enumerable.Empty<DynamicViewModelCommand>();
			}

			// get all user story boards
			ViewModel availableUserStoryBoards = ViewModelService.ExecuteOperation(
				"Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.UserStoryBoardService", // UserStoryBoardService
				"QueryAvailableViewsWhereActivityIsSource", // QueryAvailableViewsWhereActivityIsSource
				contextViewModel,
				devianceEntityId,
				Enumerable.Empty<ViewModel>(),
				new List<ViewModel>(),
				false, null);

			// get all kanban boards
			ViewModel availableKanbanBoards = ViewModelService.ExecuteOperation(
				"Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.KanbanBoardService", // KanbanBoardService
				"QueryAvailableViewsWhereActivityIsSource", // QueryAvailableViewsWhereActivityIsSource
				contextViewModel,
				devianceEntityId,
				Enumerable.Empty<ViewModel>(),
				new List<ViewModel>(),
				false, 
				null);

			// Either query may return null independently; the boards that did come back are still
			// used.
			if (availableUserStoryBoards == null && availableKanbanBoards == null)
			{
				// no user story boards or kanban boards available, return empty collection
				return Enumerable.Empty<DynamicViewModelCommand>();
			}

			var availableViewViewModels = new List<ViewModel>();
			if (availableUserStoryBoards != null)
			{
				availableViewViewModels.AddRange(availableUserStoryBoards.GetChildren("Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.UserStoryBoardViewModel"));
			}

			if (availableKanbanBoards != null)
			{ 
				availableViewViewModels.AddRange(availableKanbanBoards.GetChildren("Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.KanbanBoardViewModel"));
			}

			return BuildUserStoryBoardsOpenCommands(availableViewViewModels);
		}

		/// <summary>
		/// Builds commands (i.e. an instruction with all the information required for its execution) for all the specified available view view models.
		/// </summary>
		/// <param name="availableViewViewModels">The view model for which to build open view commands.</param>
		/// <returns>All open view commands.</returns>
		private static IEnumerable<DynamicViewModelCommand> BuildUserStoryBoardsOpenCommands(
			IEnumerable<ViewModel> availableViewViewModels)
		{
			var availableViewOpenCommands = new List<DynamicViewModelCommand>();

			DynamicProceedToNextViewCmd cmd;
			foreach (ViewModel availableViewViewModel in availableViewViewModels)
			{
				// View models that give no open command are skipped, so the result can be shorter
				// than the input or empty.
				if (availableViewViewModel.TryGetDynamicOpenViewCommand(out cmd))
				{
					availableViewOpenCommands.Add(cmd);
				}
			}

			return availableViewOpenCommands;
		}

		/// <summary>
		/// The views a backlog's previous-view arrow offers: those where its context is the target,
		/// as the requirements scheduling view asks for them.
		/// </summary>
		public static IEnumerable<DynamicViewModelCommand> GetPreviousOpenViewCommands(ViewModel context)
		{
			return GetCvtOpenViewCommands(context.ParentViewModel, context.EntityId, ContextRelationship.Backlog, out AvailableCustomizedViewTypesModel availableCvtModel);
		}

		/// <summary>
		/// Views that follow the context (a next-view arrow): the context is their source.
		/// </summary>
		private static bool IsSourceRelationship(ContextRelationship contextRelationship)
		{
			return contextRelationship == ContextRelationship.IsSource || contextRelationship == ContextRelationship.ComponentIntegrationTarget
				|| contextRelationship == ContextRelationship.AssignedTo;
		}

		/// <summary>
		/// Views that precede the context (a previous-view arrow): the context is their target.
		/// </summary>
		private static bool IsTargetRelationship(ContextRelationship contextRelationship)
		{
			return contextRelationship == ContextRelationship.IsTarget || contextRelationship == ContextRelationship.Backlog
				|| contextRelationship == ContextRelationship.ComponentIntegrationSource || contextRelationship == ContextRelationship.DirectReferenceProperty
				|| contextRelationship == ContextRelationship.ParentTarget;
		}
	}
}
