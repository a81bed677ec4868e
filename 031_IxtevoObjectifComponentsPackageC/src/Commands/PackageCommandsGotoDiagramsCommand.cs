/*
 * Opens a dialog that lists the diagrams of the context package. Execute asks OpenDiagramsService
 * for a SelectDiagramsDialogModel for the context entity id and hands it to ShowView. ShowView
 * does nothing when the query returned null.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    /// <summary>
    /// Open the corresponding diagram
    /// </summary>
    [GenericeCommandForEntityType(typeof(IPackage))]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(1000)]
    public class PackageCommandsGotoDiagramsCommand : GenericViewModelCommand
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var viewModel = QueryViewModelToProceed(contextViewModel);
            ShowView(viewModel);
        }

        public SelectDiagramsDialogModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            return OpenDiagramsService.QueryDialog(contextViewModel,DevianceContextEntityId);
        }

        private void ShowView(SelectDiagramsDialogModel viewModelToShow)
        {
            if (viewModelToShow == null)
                return;

            // The result callback removes the dialog model from the view model factory, so each
            // queried instance is released once the dialog finishes.
            ViewModelService.ViewService.ShowDialog(viewModelToShow, null, null,
                result => ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModelToShow));
        }
    }
}
