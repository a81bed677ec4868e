using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    /// <summary>
    /// Represents the command Export revision for package diagram
    /// </summary>
    [CommandPosition(1400)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class PackageDiagramWindowExportRevisionCommand : ViewModelCommand<PackageDiagramWindowModel>
    {
        /// <summary>
        /// Exports last revision of the package diagram
        /// </summary>
        /// <param name="contextViewModel">Package diagram context</param>
        /// <param name="contextView">A UI control providing context to this command</param>
        public override void Execute(PackageDiagramWindowModel contextViewModel, Object contextView)
        {
            // The wait cursor is set inside try so the finally always resets it, even when the
            // export throws.
            try
            {
                ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(PackageDiagramWindowModel));
                // Only the diagram window is passed; the revision service decides which revision
                // is exported.
                RevisionService.ExportDiagramRevision(contextViewModel);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        /// <summary>
        /// Specifies that command is only enabled if revisions are created
        /// </summary>
        /// <param name="contextViewModel">The command allows an instance of PackageDiagramWindowModel</param>
        /// <returns>True if command is enabled</returns>
        public override Boolean CanExecute(PackageDiagramWindowModel contextViewModel)
        {
            // The cast assumes the session info is always an ObjectifSessionInfo; the command is
            // disabled unless revisions are being created.
            return base.CanExecute(contextViewModel) && ((ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }
    }
}
