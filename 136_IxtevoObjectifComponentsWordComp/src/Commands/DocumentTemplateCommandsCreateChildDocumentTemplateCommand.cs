using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;

namespace Ixtevo.Objectif.Components.WordComponent.WordViewModels.Commands
{
    using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    /// <summary>
    /// Defines the CreateChildDocumentTemplateCommand for the DocumentTemplateView.
    /// </summary>
    [CommandPosition(200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentTemplate")]
    [CommandCreatingTypes("Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentTemplate")]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class DocumentTemplateCommandsCreateChildDocumentTemplateCommand : GenericViewModelCommand
    {
        /// <summary>
        /// Executes the command for the command context.
        /// </summary>
        /// <param name="contextViewModel">The ViewModel that the command refers to. Can be Null.</param>
        /// <param name="contextView">The View from which the command was activated</param>
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Falls back to querying the parent template by the deviating context entity id when
            // the context view model is not the template itself.
            var parentViewModel = (this.IsEqualContext && contextViewModel is DocumentTemplateViewModel)
                                      ? (DocumentTemplateViewModel)contextViewModel
                                      : ViewModelService.QueryViewModel<DocumentTemplateViewModel>(
                                          this.DevianceContextEntityId, 0);

            // The dialog model is initialised with the template as its parent, so the template
            // created from the dialog becomes a child of it.
            var dialogModel = ViewModelService.InitViewModel<DocumentTemplateDialogModel>(
                parentViewModel, 0);

            ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
        }
    }
}
