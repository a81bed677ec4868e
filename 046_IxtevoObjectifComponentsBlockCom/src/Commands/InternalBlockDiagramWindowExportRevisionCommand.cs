/*
 * Hands the internal block diagram window model to RevisionService.ExportDiagramRevision while a
 * busy cursor is shown. The command is available only when the base check passes and the session,
 * cast to ObjectifSessionInfo, has CreateRevisions enabled.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Exports current diagram state as a revision
    /// </summary>
    [CommandPositionAttribute( 2200 )]
    [CommandRequiredAccessRight(AccessKind.Read )]
    public class InternalBlockDiagramWindowExportRevisionCommand : ViewModelCommand<InternalBlockDiagramWindowModel>
    {
        public override void Execute( InternalBlockDiagramWindowModel contextViewModel, object contextView )
        {
            try
            {
                // The cursor override sits inside the try, so ResetOverrideCursor also runs if the
                // override call itself throws.
                ViewModelService.CursorService.StronglyOverrideCursor( CursorState.Busy, typeof( InternalBlockDiagramWindowModel ) );
                RevisionService.ExportDiagramRevision( contextViewModel );
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public override bool CanExecute(InternalBlockDiagramWindowModel contextViewModel)
        {
            // The cast throws if the session info is not an ObjectifSessionInfo.
            return base.CanExecute(contextViewModel) &&
                ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }
    }
}
