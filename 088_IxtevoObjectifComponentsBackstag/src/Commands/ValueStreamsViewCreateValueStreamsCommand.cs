/*
 * Opens the dialog for creating value streams from the value streams view. QueryViewModelToProceed
 * creates a dialog model parented to the view, loads the portfolio model for the view's entity
 * into its projects view, and caches both. ShowView then shows the dialog and, once it closes,
 * drops the dialog model and its children from the view model factory.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ContextMenuConfiguration;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    /// <summary>
    /// ViewModelCommand ValueStreamsViewCreateValueStreamsCommand for ViewModel "Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ValueStreamsViewModel".
    /// A ViewModelCommand handles the command logic of all view elements that references this command class by its command id.
    /// </summary>
    [CommandPosition(200)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.ValueStream")]
    public class ValueStreamsViewCreateValueStreamsCommand : ProceedToNextViewCmd<ValueStreamsViewModel, CreateValueStreamsDialogModel>
    {
        protected override void ShowView(CreateValueStreamsDialogModel viewModelToShow)
        {
            if (viewModelToShow == null)
            {
                return;
            }
            // The callback ignores the dialog result, so the model is removed from the factory on
            // any close.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null, result: result =>
            {
                ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow, withChildren: true);
            });
        }

        public override bool CanExecute(ValueStreamsViewModel contextViewModel)
        {
            // Availability is decided from the ValueStream type named in this class's
            // CommandCreatingTypes attribute, so changing that attribute changes when the command
            // is enabled.
            return contextViewModel != null && ContextMenuBuilderService.IsCreateCommandAvailableForStereoTypeAccessKind(CommandCreatingTypesAttribute.GetFromObject(this));
        }

        public override bool IsAdministrativeCommand => false;

        public override CreateValueStreamsDialogModel QueryViewModelToProceed(ValueStreamsViewModel contextViewModel)
        {
            var newVs = new CreateValueStreamsDialogModel();
            newVs.Init(ownerEntityId: null, entityId: null, parentViewModel: contextViewModel);

            // The portfolio model is queried by the view's own entity id and handed to the
            // dialog's projects view.
            var portfolioVM = ViewModelService.QueryViewModel<CreateValueStreamsDialogPortfolioViewModel>(contextViewModel.EntityId);
            newVs.ShowProjectsView(portfolioVM);

            ViewModelCache.CacheViewModel(newVs);
            ViewModelCache.CacheViewModel(portfolioVM);

            return newVs;
        }
    }
}
