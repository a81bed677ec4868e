/*
 * Builds a lazily loaded context-menu submenu on a package that lists the package's backlog
 * activities. Each entry opens that activity's dialog. ShowDynamicCommands decides whether the
 * submenu appears at all. GetDynamicCommands repeats the entity checks, asks a backlog service
 * operation for the activities, and hands the result to BuildDynamicCommands. Each activity
 * becomes one command that loads and shows its dialog only when the user proceeds with it.
 * GetSubMenuName picks between two localized headers, depending on whether the menu targets the
 * context view model's own entity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Extensions
{
	public class OpenActivityDynamicCommandExtension : IGenericDynamicViewModelCommandExtension, IDynamicViewModelCommandExtensionBase
	{
		private const string QueryBacklogActivitiesServiceId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.ActivityBacklogService";
		private const string QueryBacklogActivitiesOperationId = "QueryBacklogActivities";

		public string Name => GetType().FullName;

		public CommandExtensionKind CommandExtensionKind => CommandExtensionKind.Query;

		public string EntityType => "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";

		public string DevianceSubMenuName => LocalizationService.Localize("DynamicMenuHeader_OpenBacklogActivity#DevianceContextLocalization");

		public bool CreateSubMenu => true;

		public string SubMenuName => LocalizationService.Localize("DynamicMenuHeader_OpenBacklogActivity");

		public int CommandPosition => 3;

		public bool LoadSubItemsLazy => true;

		public string NoLazySubItemsMessage => "ViewSelectionDialog_Message_NoActivity";

		/// <summary>
		/// Returns true only when the id is non-null, lies in the current session context and has
		/// the package entity type. The context view model must also either have the backlog type
		/// name or carry a StereoTypeName of "IterationBacklog" or "ReleaseBacklog". For example, a
		/// view model of any other type whose StereoTypeName is "ReleaseBacklog" still qualifies.
		/// </summary>
		public bool ShowDynamicCommands(ViewModel contextViewModel, EntityId devianceEntityId)
		{
			if (devianceEntityId == null)
			{
				return false;
			}

			if (!CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(devianceEntityId))
			{
				return false;
			}

			string backlogViewModelTypeName = "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.RequirementsBacklogPackageViewModel";
			var requiredStereoTypeNames = new[] { "IterationBacklog", "ReleaseBacklog" };

			bool hasStereoType = false;
			// The lookup is by reflection. If the property is missing or its value is not a
			// string, the `as` cast yields null, Contains returns false, and only the exact
			// type-name match remains.
			PropertyInfo stereoTypeProperty = contextViewModel.GetType().GetProperty("StereoTypeName");
			if (stereoTypeProperty != null)
			{
				hasStereoType = requiredStereoTypeNames.Contains(stereoTypeProperty.GetValue(contextViewModel) as string);
			}
			
			bool isBacklogViewModel = contextViewModel.GetType().FullName == backlogViewModelTypeName || hasStereoType;

			return devianceEntityId.EntityTypeId == EntityType && isBacklogViewModel;
		}

		public IEnumerable<DynamicViewModelCommand> GetDynamicCommands(ViewModel contextViewModel, IEnumerable<EntityId> devianceEntityId)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Every failed guard returns an empty sequence rather than null.
		/// </summary>
		public IEnumerable<DynamicViewModelCommand> GetDynamicCommands(ViewModel contextViewModel, EntityId devianceEntityId)
		{
			if (contextViewModel == null || devianceEntityId == null)
			{
				return Enumerable.Empty<DynamicViewModelCommand>();
			}

			if (devianceEntityId.EntityTypeId != EntityType)
			{
				return Enumerable.Empty<DynamicViewModelCommand>();
			}

			if (!CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(devianceEntityId))
			{
				return Enumerable.Empty<DynamicViewModelCommand>();
			}

            List<ViewModel> param = new List<ViewModel>();
            // The operation's result is used only if it is a SimpleElementsViewModel. A null or
            // differently typed result leaves the submenu empty.
            SimpleElementsViewModel elementsView = ViewModelService.ExecuteOperation(QueryBacklogActivitiesServiceId, QueryBacklogActivitiesOperationId, contextViewModel, devianceEntityId, Enumerable.Empty<ViewModel>(), param, false, null) as SimpleElementsViewModel;
			if (elementsView == null)
			{
				return Enumerable.Empty<DynamicViewModelCommand>();
			}

			return BuildDynamicCommands(contextViewModel, devianceEntityId, elementsView);
		}

		protected IEnumerable<DynamicViewModelCommand> BuildDynamicCommands(ViewModel contextViewModel, EntityId devianceEntityId, SimpleElementsViewModel elementsView)
		{
			// Each element becomes one command, identified by its entity id's Id and labelled with
			// its Name. The lambdas capture `cur`, so the activity dialog is queried only when
			// that command proceeds, not while the list is built.
			return elementsView.Elements.Select((SimpleElementViewModel cur) => new DynamicProceedToNextViewCmd(cur.EntityId.Id, cur.Name, "Activity", (ViewModel viewModelToShow) => QueryActivityDialog(cur), delegate (ViewModel viewModelToShow)
			{
				ShowDialog(viewModelToShow);
			}, this)).ToList();
		}

		private ViewModel QueryActivityDialog(SimpleElementViewModel cur)
		{
			ViewModel viewModel = ActivityDialogQueryService.QueryActivityDialogModel(cur.EntityId);
			return viewModel;
		}

		/// <summary>
		/// A null dialog model, for example from a failed query, is silently not shown.
		/// </summary>
		public void ShowDialog(ViewModel dialogModel)
		{
			if (dialogModel != null)
			{
				ViewModelService.ViewService.ShowDialog(dialogModel);
			}
		}

		public string GetSubMenuName(ViewModel contextViewModel, EntityId devianceEntityId)
		{
			// The deviance header is used when the context has no entity id or a different one. An
			// id that differs only in version still counts as the same entity and gets the normal
			// SubMenuName.
			if (contextViewModel.EntityId == null || !contextViewModel.EntityId.EqualsIgnoreVersion(devianceEntityId))
			{
				return DevianceSubMenuName;
			}
			return SubMenuName;
		}

		public string GetSubMenuIconName()
		{
			return "EditActivity";
		}

		public string GroupName => "ManipulativeCommands";

		public long Weight => 3L;

		public bool SupportSharedContextMenuGroup => false;

		public string ContextMenuGroupKey => string.Empty;

		/// <summary>
		/// Holds the same type name that ShowDynamicCommands compares against the context view
		/// model.
		/// </summary>
		public IList<string> GetContextViewModelTypes()
		{
			return new string[]
			{
				"Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.RequirementsBacklogPackageViewModel"
			};
		}

		public virtual IList<string> GetBlacklistedEntityTypes()
		{
			return new string[0];
		}

		public DynamicViewModelCommandExecutionContext ExecutionContext => DynamicViewModelCommandExecutionContext.Workspace;

		public virtual bool ShowInContextMenu => true;

		public virtual bool ShowInExtendedContextMenuOnly => false;

		public virtual AccessKind ContextRequiredAccessKind => AccessKind.Write;

		public virtual bool RequiresEqualityAccessKindCheck => false;
	}
}
