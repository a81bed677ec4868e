/*
 * Removes the selected reference from a project dialog after the user confirms. The selection may
 * be a remote project reference or a project reference, and each kind goes to its own removal
 * method on ProjectDialogModel. Before anything is removed, the user is shown a confirmation built
 * from localized texts. Each text falls back to a fixed English string when localization returns a
 * value beginning with "@". CanExecute allows the command only while something is selected.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    /// <summary>
    /// The command is tagged with Delete as its required access kind, unlike the share and link
    /// commands around it, which use Create.
    /// </summary>
    [CommandPositionAttribute(1500)]
	[CommandRequiredAccessRight(AccessKind.Delete)]
	public class ProjectDialogRemoveProjectReferenceCommand : ViewModelCommand<ProjectDialogModel>
	{
		#region Override methods
		/// <summary>
		/// Ausführung.
		/// </summary>
		/// <param name="contextViewModel">Kontext-ViewModel.</param>
		/// <param name="contextView">Kontextansicht.</param>
		public override void Execute(ProjectDialogModel contextViewModel, object contextView)
		{
			// Both casts use as, so a selection of neither type leaves both variables null; in
			// that case nothing happens and no dialog is shown.
			RemoteProjectViewModel remoteProjectViewModel = contextViewModel.SelectedProjectReference as RemoteProjectViewModel;
			ProjectReferenceViewModel projectReferenceViewModel = contextViewModel.SelectedProjectReference as ProjectReferenceViewModel;
			// The confirmation is asked only after the type check succeeds, thanks to &&
			// short-circuiting. If the user declines, nothing is removed from the remote
			// references.
			if (remoteProjectViewModel != null && ViewService.Confirm(GetDeleteConfirmQuestion(), GetDeleteConfirmCaption(), contextView))
			{
				contextViewModel.RemoveItemFromRemoteProjectReferences(remoteProjectViewModel);
			}

			// This check is independent of the remote branch above. A selection that matches both
			// types leads to two confirmations and two removal calls.
			if (projectReferenceViewModel != null && ViewService.Confirm(GetDeleteConfirmQuestion(), GetDeleteConfirmCaption(), contextView))
			{
				contextViewModel.RemoveItemFromProjectReferences(projectReferenceViewModel);
			}
		}

		/// <summary>
		/// Kann ausgeführt werden.
		/// </summary>
		/// <param name="contextViewModel">Kontext.</param>
		/// <returns>Akzeptierung des Betriebs.</returns>
		public override bool CanExecute(ProjectDialogModel contextViewModel)
		{
			// A dialog with no selected reference disables the command, so Execute is reached only
			// with a non-null SelectedProjectReference.
			return contextViewModel != null && contextViewModel.SelectedProjectReference != null;            
        }
        #endregion


        #region Helper methods

        /// <summary>
        /// Beschriftung der Löschbestätigung.
        /// </summary>
        /// <returns>Beschriftung der Löschbestätigung.</returns>
        private string GetDeleteConfirmCaption()
        {
            // The key is looked up first; if the returned text starts with "@", the English
            // caption below replaces it. Otherwise the localized caption is returned unchanged.
            string caption = LocalizationService.Localize("ProjectDialogRemoveProjectReferenceCommand_Delete_ConfirmCaption");
            if (caption.StartsWith("@"))
            {
                caption = "Delete Projectreference";
            }

            return caption;
        }

        /// <summary>
        /// Frage der Löschbestätigung.
        /// </summary>
        /// <returns>Frage der Löschbestätigung.</returns>
        private string GetDeleteConfirmQuestion()
        {
            // Same rule as the caption: a localized result beginning with "@" is swapped for the
            // English question, and any other result is used as is.
            string question = LocalizationService.Localize("ProjectDialogRemoveProjectReferenceCommand_Delete_ConfirmQuestion");
            if (question.StartsWith("@"))
            {
                question = "Are you sure you want to delete the projectreference?";
            }

            return question;
        }

        #endregion
    }
}
