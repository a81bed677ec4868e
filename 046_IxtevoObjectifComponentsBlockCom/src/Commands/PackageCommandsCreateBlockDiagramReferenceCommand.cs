/*
 * Creates a block-diagram reference inside a package. InitDialog asks the browser service's
 * "QueryBrowser" operation for a select-element dialog, limited by GetFilters to packages and
 * block diagrams. InsertDialogModel then takes the user's selection, and if it is a block diagram,
 * builds a new BlockDiagramReferenceViewModel under the context entity that points at that
 * diagram, and inserts it through the view model service. Any other selection, or a missing
 * context id, ends the command without inserting anything.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Commands;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
   [CommandPosition(500)]
   [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage")]
   [CommandCreatingTypes("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramReference")]
   public class PackageCommandsCreateBlockDiagramReferenceCommand : GenericCreateViewWithDialogCmd<SelectElementDialogModel>
   {
      protected override bool GetExecuteAsync(ViewModel contextViewModel, SelectElementDialogModel inputViewModel)
      {
         return base.GetExecuteAsync(contextViewModel, inputViewModel);
      }

      public List<ViewModel> GetViewModelsToRefresh(ViewModel contextViewModel)
      {
         // This is a public method, not an override, and only InitDialog here uses the returned
         // list.
         return new List<ViewModel> { contextViewModel };
      }

      public override void Execute(ViewModel contextViewModel, object contextView)
      {
         base.Execute(contextViewModel, contextView);
      }

      public override void InsertDialogModel(ViewModel contextViewModel, SelectElementDialogModel dialogModel, bool executeAsync)
      {
         var referencedBlockDiagram = dialogModel.SelectedElement as BlockDiagramViewModel;

         // If a package is picked instead of a block diagram, the cast gives null and the method
         // returns silently without inserting anything.
         if (referencedBlockDiagram == null || DevianceContextEntityId == null)
         {
            return;
         }

         var blockDiagramReferenceViewModel = new BlockDiagramReferenceViewModel();
         // The new reference is initialized under the context entity before its target diagram id
         // is set.
         blockDiagramReferenceViewModel.InitNew(DevianceContextEntityId);
         blockDiagramReferenceViewModel.BlockDiagramId = referencedBlockDiagram.EntityId;

         ViewModelService.InsertViewModelAndQueryResult<BlockDiagramReferenceViewModel>(blockDiagramReferenceViewModel);
      }

      public override SelectElementDialogModel InitDialog(ViewModel contextViewModel)
      {
         var viewModelsToRefresh = GetViewModelsToRefresh(contextViewModel);

         // An empty list is passed as input view models; the cast throws if the operation returns
         // anything other than a SelectElementDialogModel.
         return (SelectElementDialogModel)ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService", "QueryBrowser", contextViewModel, DevianceContextEntityId, new List<ViewModel>(), GetFilters(), viewModelsToRefresh);
      }

      private IEnumerable<Filter> GetFilters()
      {
         // Two filters are returned: one on the element collections of any element, and one on the
         // Packages collection of packages.
         var filters = new List<Filter>();

         var elementCondition = new CombinedCondition();
         elementCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = typeof(IPackage).FullName });
         // OR with the previous condition lets an element pass if it is either a package or a
         // block diagram, so the user can browse into packages and pick diagrams.
         elementCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram", CombinationOperatorToPreviousCondition = Operator.OR });

         filters.Add(new Filter
         {
            ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
            CollectionName = "*",
            Condition = elementCondition
         });

         // Only sub-packages whose hierarchy contains some element with the "BlockDiagram"
         // stereotype are listed, so branches without diagrams are hidden.
         filters.Add(new Filter
         {
            ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
            CollectionName = "Packages",
            Condition = new PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotype", Param = "BlockDiagram" }
         });

         return filters;
      }
   }
}
