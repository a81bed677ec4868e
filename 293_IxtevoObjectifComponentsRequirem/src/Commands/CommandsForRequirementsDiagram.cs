/*
 * Two revision commands on a requirements diagram window, one to restore the last diagram revision
 * and one to export a revision. Both are offered only when the session's CreateRevisions flag is
 * set. Restore asks for confirmation first, and export shows a busy cursor while it runs.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(2100)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class RequirementsDiagramWindowRestoreLastRevisionCommand : ViewModelCommand<RequirementsDiagramWindowModel>
    {
        public override void Execute(RequirementsDiagramWindowModel contextViewModel, object contextView)
        {
            // The revision is restored only when the user confirms. If the user declines, the
            // diagram is left unchanged.
            if (ViewModelService.ViewService.Confirm(
                    LocalizationService.Localize("ExportDiagramRevision_ConfirmQuestion"),
                    LocalizationService.Localize("ExportDiagramRevision_ConfirmCaption"),
                    contextViewModel
                ))
            {
                RevisionService.RestoreLastDiagramRevision(contextViewModel);
            }
        }

        public override bool CanExecute(RequirementsDiagramWindowModel contextViewModel)
        {
            // The direct cast requires the session info to be an ObjectifSessionInfo, otherwise it
            // throws instead of returning false.
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }
    }

    [CommandPosition(2200)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class RequirementsDiagramWindowExportRevisionCommand : ViewModelCommand<RequirementsDiagramWindowModel>
    {
        public override void Execute(RequirementsDiagramWindowModel contextViewModel, object contextView)
        {
            try
            {
                // The busy cursor is bound to the diagram window type and is reset in finally,
                // even if the export throws.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy,
                    typeof(RequirementsDiagramWindowModel));
                RevisionService.ExportDiagramRevision(contextViewModel);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public override bool CanExecute(RequirementsDiagramWindowModel contextViewModel)
        {
            // This uses the same CreateRevisions gate and the same direct cast as the restore
            // command.
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }
    }
}
