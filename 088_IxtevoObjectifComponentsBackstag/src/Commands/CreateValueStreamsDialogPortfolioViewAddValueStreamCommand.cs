/*
 * Adds a new value stream to the portfolio page of the create-value-streams dialog. Execute
 * creates an item in the context view model's contained value streams and gives it a localized
 * default name. CanExecute needs a context view model and asks the context menu builder whether
 * creating the type named in this class's CommandCreatingTypes attribute is available.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ContextMenuConfiguration;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
   [CommandPosition(200)]
   [CommandRequiredAccessRight(AccessKind.Create)]
   [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.ValueStream")]
   public class CreateValueStreamsDialogPortfolioViewAddValueStreamCommand : ViewModelCommand<CreateValueStreamsDialogPortfolioViewModel>
   {
      public override void Execute(CreateValueStreamsDialogPortfolioViewModel contextViewModel, object contextView)
      {
         // The name is set after creation, on the returned view model.
         var newStreamViewModel = contextViewModel.CreateItemInContainedValueStreams(true);
         newStreamViewModel.Name = LocalizationService.Localize("CreateValueStreamsDialog_Placeholder_ValueStreamDefaultName");
      }

      public override bool CanExecute(CreateValueStreamsDialogPortfolioViewModel contextViewModel)
      {
         // GetFromObject(this) reads the attribute on this class, so changing the type string
         // above also changes this availability check.
         return contextViewModel != null &&
                ContextMenuBuilderService.IsCreateCommandAvailableForStereoTypeAccessKind(CommandCreatingTypesAttribute
                                                                                             .GetFromObject(this));
      }
   }
}
