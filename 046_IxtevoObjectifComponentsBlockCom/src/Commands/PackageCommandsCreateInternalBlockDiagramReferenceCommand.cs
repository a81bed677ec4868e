/*
 * Creates a reference to an internal block diagram under a package, from a selection made in an
 * element browser. InitDialog runs the BrowserService QueryBrowser operation with the deviance
 * context entity and the filters from GetFilters. It also refreshes the context view model
 * returned by GetViewModelsToRefresh. After the user confirms, InsertDialogModel turns a selected
 * internal block diagram into a new reference view model and inserts it. The GetExecuteAsync and
 * Execute overrides only delegate to the base.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;


using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
#region Commands
	#region PackageCommands

	/// <summary>
	/// Creates the 'InternalBlockDiagramReference'
	/// </summary>
	[CommandPosition(600)]
	[GenericeCommandForEntityType(typeof(IPackage))]
	[CommandCreatingTypes(typeof(InternalBlockDiagramReference))]
	public class PackageCommandsCreateInternalBlockDiagramReferenceCommand :
			GenericCreateViewWithDialogCmd<SelectElementDialogModel>
	{
		#region ViewModelCommand Members

		protected override bool GetExecuteAsync(ViewModel contextViewModel, SelectElementDialogModel inputViewModel)
		{
			return base.GetExecuteAsync(contextViewModel, inputViewModel);
		}

		#endregion

		public List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
		{
			// The list holds only the context view model, which the browser query receives as the
			// model to refresh.
			return new List<ViewModel> { contextViewModel };
		}

		#region CreateViewWithDialogAndProceedCmd Members

        public override void Execute(ViewModel contextViewModel, object contextView)
        {
          
            base.Execute(contextViewModel, contextView);
        }

        public override void InsertDialogModel(ViewModel contextViewModel, SelectElementDialogModel dialogModel, bool executeAsync)
        {
            var selectedDiagram = dialogModel.SelectedElement as InternalBlockDiagramViewModel;

            // Nothing is inserted when the selection is not an internal block diagram, such as a
            // package or block the browser also lists, or when no deviance context entity is set.
            if(selectedDiagram != null && this.DevianceContextEntityId != null)
            {
                var newInstance = new InternalBlockDiagramReferenceViewModel();
                // The new reference is initialized for the deviance context entity before the
                // selected diagram's id is assigned to it.
                newInstance.InitNew(DevianceContextEntityId);
                newInstance.InternalBlockDiagramId = selectedDiagram.EntityId;


                ViewModelService.InsertViewModelAndQueryResult<InternalBlockDiagramReferenceViewModel>(newInstance);
            }
        }

        

		public override SelectElementDialogModel InitDialog(ViewModel contextViewModel)
		{
			var contextViewModels = GetViewModelsToRefresh(contextViewModel);

			// The browser starts from DevianceContextEntityId with no input view models and runs
			// with executeAsync false; its result is cast to the select dialog model.
			return (SelectElementDialogModel)ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService",
				"QueryBrowser",
				contextViewModel, DevianceContextEntityId, Enumerable.Empty<ViewModel>(), GetFilters(),
				contextViewModels, executeAsync: false);
		}

		#endregion

		protected IEnumerable<Filter> GetFilters()
		{
			var filters = new List<Filter>();

			// Packages, blocks and internal block diagrams are joined with OR, so an element of
			// any of those three types passes the root filter in every collection.
			var rootCondition = new CombinedCondition();
			rootCondition.AddSubCondition(new PredicateCondition {PredicateType = "IsOfType", Param = typeof(IPackage).FullName});
			rootCondition.AddSubCondition(new PredicateCondition {
				PredicateType = "IsOfType",
				Param = typeof(Block).FullName,
				CombinationOperatorToPreviousCondition = Operator.OR
			});
			rootCondition.AddSubCondition(new PredicateCondition {
				PredicateType = "IsOfType",
				Param = typeof(InternalBlockDiagram).FullName,
				CombinationOperatorToPreviousCondition = Operator.OR
			});

			var rootFilter = new Filter
			{
				ContextType = typeof(IElement).FullName,
				CollectionName = "*",
				Condition = rootCondition
			};

            // A second filter applies only to the Packages collection. It keeps packages for which
            // the AnyElementInHierarchyHasStereotype predicate holds with the parameter
            // InternalBlockDiagram.
            var packageFilter = new Filter
            {
                ContextType = typeof(IPackage).FullName,
                CollectionName = "Packages",
                Condition = new PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotype", Param = "InternalBlockDiagram" }
            };

			filters.Add(rootFilter);

            filters.Add(packageFilter);

			return filters;
		}
	}

	#endregion
#endregion
}
