/*
 * A command created per hierarchical query assigned to a stereotype that opens that query's
 * dynamic grid. QueryViewModelToProceed asks the dynamic hierarchical query grid service to run
 * its query, using the assignment as the execution context and DevianceContextEntityId as an extra
 * context. ShowView opens the result in the document area only if it implements
 * IDynamicHierarchicalQueryGrid. CanExecute needs both ids set, the deviance context's entity type
 * to equal AvailableForEntityType, and read access to the deviance context and the query.
 * GetDynamicHierarchicalQueryPane is a static lookup for an already open grid pane that matches a
 * grid view id and a context entity id.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
	[CommandRequiredAccessRight(AccessKind.Read)]
    public class UserDefinedShowHierarchicalQueryCommand
		: ProceedToNextViewCmd<ViewModel, ViewModel>, IUserDefinedProceedToNextViewCommand
	{
		private static readonly string DynamicQueryServiceId =
			"Ixtevo.Objectif.Components.QueryComponent.QueryServices.DynamicHierarchicalQueryGridService";
		private static readonly string DynamicQueryOperationId = "Query";

		public string AvailableForEntityType { get; set; }
		public string AvailableForStereoType { get; set; }
		
		/// <summary>
		/// Id of the stereotype's query assignment. It is appended to Name and is the main
		/// execution context of the query.
		/// </summary>
		public EntityId AvailableHierarchicalQueryForStereoTypeId { get; set; }
	    public string CommandContextId { get; private set; }

	    public IEnumerable<CommandCreatingTypesAttribute> CommandCreatingTypes { get; }

	    /// <summary>
	    /// For a HierarchicalQueryName of "Costs" this gives "ShowCostsHierarchicalQueryCommand".
	    /// </summary>
	    public string CommandName => $"Show{HierarchicalQueryName}HierarchicalQueryCommand";
		public string ContextMenuGroupName { get; set; }
	    public EntityId DevianceContextEntityId { get; set; }
		public string DisplayNameFallback => HierarchicalQueryName;
		public object FallbackIcon { get; set; }
		public EntityId HierarchicalQueryId { get; set; }
		public string HierarchicalQueryName { get; set; }
		public byte[] Icon { get; set; }
		public bool IsTopLevelCommandInContextMenu { get; set; }
		public Dictionary<string, string> Localizations { get; set; }

		/// <summary>
		/// Appending the assignment id gives each instance a distinct name, for example base name N
		/// and id 7 give "N#7".
		/// </summary>
		public override string Name => base.Name + "#" + AvailableHierarchicalQueryForStereoTypeId.Id;
		public long Weight { get; set; }

		public UserDefinedShowHierarchicalQueryCommand(EntityId availableHierarchicalQueryForStereoTypeId, EntityId hierarchicalQueryId)
		{
			AvailableHierarchicalQueryForStereoTypeId = availableHierarchicalQueryForStereoTypeId;
			HierarchicalQueryId = hierarchicalQueryId;
			ContextMenuGroupName = "ManipulativeCommands";
			// Null when no query id is passed in.
			CommandContextId = hierarchicalQueryId?.ContextId.ToString();
			CommandCreatingTypes = new List<CommandCreatingTypesAttribute>();
		}

		public override ViewModel QueryViewModelToProceed(ViewModel contextViewModel)
		{
			var availableForStereoTypeContextViewModel = new EntityContextViewModel();
			availableForStereoTypeContextViewModel.Init(AvailableHierarchicalQueryForStereoTypeId);
			
			var deviantHierarchicalQueryEntityContextViewModel = new EntityContextViewModel();
			// DevianceContextEntityId must be set before this runs. CanExecute rejects a null
			// value.
			deviantHierarchicalQueryEntityContextViewModel.Init(DevianceContextEntityId);

			// Passes an empty input list.
			return ViewModelService.ExecuteOperation(DynamicQueryServiceId, DynamicQueryOperationId,
				availableForStereoTypeContextViewModel,
				new List<ViewModel> { deviantHierarchicalQueryEntityContextViewModel },
				new List<ViewModel>());
		}

		protected override void ShowView(ViewModel viewModelToShow)
		{
			// Other results are not opened.
			if (viewModelToShow is not IDynamicHierarchicalQueryGrid)
			{
				return;
			}

			WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow);
		}

		/// <summary>
		/// The explicit interface member forwards to the override, so callers holding only the
		/// interface get the same type check.
		/// </summary>
		void IUserDefinedProceedToNextViewCommand.ShowView(ViewModel viewModelToShow)
		{
			ShowView(viewModelToShow);
		}

		public override bool CanExecute(ViewModel contextViewModel)
		{
			if (HierarchicalQueryId == null)
			{
				return false;
			}
			
			if (DevianceContextEntityId == null)
			{
				return false;
			}

			// A plain string comparison, so the command applies only to deviance contexts of
			// exactly the configured entity type.
			if (DevianceContextEntityId.EntityTypeId != AvailableForEntityType)
			{
				return false;
			}

			if (!DevianceContextEntityId.HasReadAccessKind())
			{
				return false;
			}

			return HierarchicalQueryId.HasReadAccessKind();
		}
		
		/// <summary>
		/// Returns null when either id is null or no open pane matches. Both ids are compared
		/// ignoring version.
		/// </summary>
		public static IDynamicHierarchicalQueryGrid GetDynamicHierarchicalQueryPane(EntityId dynamicQueryGridViewId, EntityId dynamicQueryContextEntityId)
		{
			if (dynamicQueryGridViewId == null || dynamicQueryContextEntityId == null)
			{
				return null;
			}

			var dynamicQueryGridPanes = WpfViewService.PaneService.GetPaneViewModels<IDynamicHierarchicalQueryGrid>();
			foreach (var dynamicQueryGridPane in dynamicQueryGridPanes)
			{
				if (!dynamicQueryGridViewId.EqualsIgnoreVersion(dynamicQueryGridPane.EntityId))
				{
					continue;
				}
				
				// Panes without a context entity are skipped, even if their grid view id matches.
				if (dynamicQueryGridPane.DynamicQueryContextEntityId != null &&
				    dynamicQueryContextEntityId.EqualsIgnoreVersion(dynamicQueryGridPane.DynamicQueryContextEntityId))
				{
					return dynamicQueryGridPane;
				}
			}

			return null;
		}
    }
}
