/*
 * Creates a use case diagram in a package context through a UseCaseDiagramDialogModel dialog and
 * can then show the resulting UseCaseDiagramWindowModel. It builds on
 * GenericCreateViewWithDialogAndProceedCmd, which receives the filled dialog in CanProceed and the
 * window model in ShowViewToProceed. Redirection is keyed by "UseCaseDiagram" like the sibling
 * package create commands.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using static Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.WpfViewService;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    /// Position 500 puts it last among the package create commands shown.
    /// </summary>
    [CommandPosition( 500 )]
    [GenericeCommandForEntityType( "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" )]
    [CommandCreatingTypes( "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram" )]
    public class SystemPackageViewUseCaseCmdExtCreateUseCaseDiagramCommand : GenericCreateViewWithDialogAndProceedCmd<UseCaseDiagramDialogModel, UseCaseDiagramWindowModel>
    {
        public override bool IsViewModelCommandRedirected( ViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand )
        {
            return DefaultCommandExtension.IsCreateViewModelCommandRedirected( contextViewModel, DevianceContextEntityId, "UseCaseDiagram", areModifierKeysPressed, out redirectionCommand );
        }

        public override void Execute( ViewModel contextViewModel, object contextView)
        {
            base.Execute( contextViewModel, contextView);
        }

        public override bool CanProceed( ViewModel contextViewModel, UseCaseDiagramDialogModel dialogModel )
        {
            // The follow-up step depends solely on the dialog's OpenDiagram flag; with it false
            // this command reports that no view should be shown.
            return dialogModel.OpenDiagram;
        }

        protected override void ShowViewToProceed( UseCaseDiagramWindowModel viewModelToProceed )
        {
            // A null window model opens nothing instead of being passed to the pane service.
            if( viewModelToProceed != null )
            {
                // Hosts the diagram window as document content.
                PaneService.OpenInDocumentContentHost( viewModelToProceed );
            }
        }
    }
}
