/*
 * Restores the last stored revision of the open class diagram, but only after the user confirms a
 * localized question. Declining does nothing. The command is enabled only when the base check
 * passes and the session's ObjectifSessionInfo has CreateRevisions set.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
	[CommandPositionAttribute(1700)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class ClassDiagramWindowRestoreLastRevisionCommand : ViewModelCommand<ClassDiagramWindowModel>
	{
        public override void Execute(ClassDiagramWindowModel contextViewModel, object contextView)
        {
            // The confirmation text and caption come from the localization keys as written. The
            // restore below runs only when Confirm returns true.
            if (ViewModelService.ViewService.Confirm(LocalizationService.Localize("ExportDiagramRevision_ConfirmQuestion"),
                LocalizationService.Localize("ExportDiagramRevision_ConfirmCaption"), contextViewModel))
            {
                RevisionService.RestoreLastDiagramRevision(contextViewModel);
            }
        }

        public override bool CanExecute(ClassDiagramWindowModel contextViewModel)
        {
            // Same gate as the export command: base.CanExecute first, then the session cast, which
            // throws if SessionInfo has another type.
            return base.CanExecute(contextViewModel) && ((Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.ObjectifSessionInfo)ViewModelService.SessionInfo).CreateRevisions;
        }
    }
}
