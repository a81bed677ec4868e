/*
 * Opens the create-value-streams dialog from the project menu. QueryViewModelToProceed builds the
 * dialog, loads the portfolio view model for the menu's entity into its projects view, and caches
 * the model. ShowView shows the dialog and removes the model from the factory when it closes.
 * IsVisible shows the command only for portfolio-type entries or entries with no stereotype
 * hierarchy.
 */
using ContextMenuConfiguration = Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ContextMenuConfiguration;
using System.Linq;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
   [CommandPosition(1100)]
   [CommandRequiredAccessRight(AccessKind.Write)]
   [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.ValueStream")]
   public class ProjectMenuViewCreateValueStreamsCommand :
      ProceedToNextViewCmd<ProjectMenuViewModel, CreateValueStreamsDialogModel>
   {
      public override CreateValueStreamsDialogModel QueryViewModelToProceed(ProjectMenuViewModel contextViewModel)
      {
         CreateValueStreamsDialogModel model = new CreateValueStreamsDialogModel();

         // The project menu view model is passed as the third argument. The first two stay null.
         model.Init(null, null, contextViewModel);

         // The portfolio view model is looked up by the project menu's EntityId.
         var portfolioViewModel = ViewModelService.QueryViewModel<CreateValueStreamsDialogPortfolioViewModel>(contextViewModel.EntityId);
         model.ShowProjectsView(portfolioViewModel);

         ViewModelCache.CacheViewModel(model);

         return model;
      }

      protected override void ShowView(CreateValueStreamsDialogModel viewModelToShow)
      {
         if (viewModelToShow == null)
         {
            return;
         }

         // The callback runs for every dialog result, so the dialog model is removed from the
         // factory whether the user confirms or cancels.
         ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result =>
         {
            ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, true);
         });
      }

      public override bool CanExecute(ProjectMenuViewModel contextViewModel)
      {
         // The create permission is checked for the ValueStream type named in
         // CommandCreatingTypes.
         return contextViewModel != null &&
            ContextMenuConfiguration.ContextMenuBuilderService.IsCreateCommandAvailableForStereoTypeAccessKind(
            CommandCreatingTypesAttribute.GetFromObject(this));
      }

      public override bool IsAdministrativeCommand
      {
         get
         {
            return false;
         }
      }

      public override bool IsVisible(ProjectMenuViewModel contextViewModel)
      {
         string hierarchy = contextViewModel.StereoTypeHierarchy;
         // An empty or whitespace hierarchy does not restrict the command, so it stays visible.
         if (string.IsNullOrWhiteSpace(hierarchy))
         {
            return true;
         }
         
         // Matching is exact on each '|'-separated part. For example, "Project|Portfolio" is
         // visible, but "PortfolioX" is not.
         return hierarchy.Split('|').Contains("Portfolio");
      }
   }
}
