/*
 * Restores the last saved revision of an internal block diagram window once the user confirms a
 * prompt. The prompt text is localized from the ExportDiagramRevision_ConfirmQuestion and
 * ExportDiagramRevision_ConfirmCaption keys. The command is offered only when CreateRevisions is
 * enabled for the session.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands{
    /// <summary>
    /// Restores the last diagram revision after confirmation.
    /// </summary>
    [CommandPositionAttribute(2100)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class InternalBlockDiagramWindowRestoreLastRevisionCommand : ViewModelCommand<InternalBlockDiagramWindowModel>{
        public override void Execute(InternalBlockDiagramWindowModel contextViewModel, object contextView){
            // Declining the prompt leaves the diagram untouched; no busy cursor is set around this
            // restore, unlike the export commands.
            if (ViewModelService.ViewService.Confirm(LocalizationService.Localize( "ExportDiagramRevision_ConfirmQuestion" ),LocalizationService.Localize( "ExportDiagramRevision_ConfirmCaption" ), contextViewModel ))
            {
                RevisionService.RestoreLastDiagramRevision( contextViewModel );
            }
        }

        public override bool CanExecute(InternalBlockDiagramWindowModel contextViewModel)
        {
            // Same availability rule as the export revision command, including the
            // ObjectifSessionInfo cast.
            return base.CanExecute(contextViewModel) &&
                ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }
    }
}
