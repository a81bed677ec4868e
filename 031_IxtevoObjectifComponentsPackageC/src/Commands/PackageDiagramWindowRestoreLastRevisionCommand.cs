using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    /// <summary>
    /// Represents the command Restore last revision for package diagram
    /// </summary>
    [CommandPosition(1300)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class PackageDiagramWindowRestoreLastRevisionCommand : ViewModelCommand<PackageDiagramWindowModel>
    {
        /// <summary>
        /// Restores last revision of the package diagram
        /// </summary>
        /// <param name="contextViewModel">Package diagram context</param>
        /// <param name="contextView">A UI control providing context to this command</param>
        public override void Execute(PackageDiagramWindowModel contextViewModel, Object contextView)
        {
            // Restoring overwrites the current diagram, so the user must confirm first; declining
            // leaves the diagram unchanged.
            if (ViewModelService.ViewService.Confirm(LocalizationService.Localize("ExportDiagramRevision_ConfirmQuestion"),
                                                     LocalizationService.Localize("ExportDiagramRevision_ConfirmCaption"), contextViewModel))
            {
                RevisionService.RestoreLastDiagramRevision(contextViewModel);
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
