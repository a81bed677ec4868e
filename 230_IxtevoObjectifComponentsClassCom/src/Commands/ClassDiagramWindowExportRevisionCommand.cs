/*
 * Exports the revision of the open class diagram window through RevisionService while a busy
 * cursor is shown. The cursor is reset in a finally block even if the export throws. The command
 * is enabled only when the base check passes and the session allows revisions to be created.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
	[CommandPositionAttribute(1800)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class ClassDiagramWindowExportRevisionCommand : ViewModelCommand<ClassDiagramWindowModel>
	{
        public override void Execute(ClassDiagramWindowModel contextViewModel, object contextView)
        {
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof (ClassDiagramWindowModel));

                RevisionService.ExportDiagramRevision(contextViewModel);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public override bool CanExecute(ClassDiagramWindowModel contextViewModel)
        {
            // The explicit cast throws InvalidCastException when SessionInfo is not an
            // ObjectifSessionInfo. The && skips it whenever base.CanExecute is false.
            return base.CanExecute(contextViewModel) && ((Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }
    }
}
