/*
 * Exports the revision of the diagram shown in an activity diagram window through RevisionService,
 * with a wait cursor for the duration. It can run only when the base check passes and the
 * session's CreateRevisions setting is on.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;

using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaDiagram;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands
{
    [CommandPosition(2100)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ActivityDiagramWindowExportRevisionCommand : ViewModelCommand<ActivityDiagramWindowModel>
    {
        public override void Execute(ActivityDiagramWindowModel contextViewModel, object contextView)
        {            
            try
            {
                // Set inside the try, so the finally block resets the cursor whether the export
                // succeeds or throws.
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ActivityDiagramWindowModel));
                RevisionService.ExportDiagramRevision(contextViewModel);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public override bool CanExecute(ActivityDiagramWindowModel contextViewModel)
        {
            // The session info is cast to ObjectifSessionInfo; the CreateRevisions flag is read
            // only if the base check passes.
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }
    }
}
