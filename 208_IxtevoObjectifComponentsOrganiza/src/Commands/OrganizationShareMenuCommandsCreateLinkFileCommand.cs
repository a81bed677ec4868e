/*
 * Offers "save as link file" in the organization share menu. The command runs against the share
 * menu's view model, finds the organization browser's organization view model with the same entity
 * id, and gives both the view model and the id to LinkCreatorService.TrySaveArtefactAsLinkFile.
 * Availability depends on the listing right of the context or on administrator status.
 */
using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
	/// <summary>
	/// The command is bound to OrganizationShareMenuViewModel by type name; position 100 puts it
	/// first among the share menu's link commands, before hyperlink (200) and link mail (300).
	/// </summary>
	[CommandContextAttribute("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.OrganizationShareMenuViewModel")]
	[CommandPositionAttribute(100)]
	[CommandRequiredAccessRight(AccessKind.Create)]
	public class OrganizationShareMenuCommandsCreateLinkFileCommand : ViewModelCommand<ViewModel>
	{
		#region Override methods
		/// <summary>
		/// Ausführung.
		/// </summary>
		/// <param name="contextViewModel">Kontext-ViewModel.</param>
		/// <param name="contextView">Kontextansicht.</param>
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			// The share menu view model only supplies the EntityId; the organization view model
			// returned by QueryViewModel for that id is what LinkCreatorService receives as
			// context.
			LinkCreatorService.TrySaveArtefactAsLinkFile(ViewModelService.QueryViewModel<OrganizationBrowserOrganizationViewModel>(contextViewModel.EntityId), contextViewModel.EntityId);
		}

		/// <summary>
		/// Kann ausgeführt werden.
		/// </summary>
		/// <param name="contextViewModel">Kontext.</param>
		/// <returns>Akzeptierung des Betriebs.</returns>
		public override bool CanExecute(ViewModel contextViewModel)
		{
			// Evaluation order is (context present && HasAccessRightsToBeListed) ||
			// ActiveDatabaseUser.IsAdministrator || CurrentUserIsAdminInContext. So an
			// administrator may run the command even if the context cannot be listed, while a
			// non-admin needs a non-null, listable context.
			return contextViewModel != null && contextViewModel.HasAccessRightsToBeListed() || ApplicationService.ActiveDatabaseUser is { IsAdministrator: true } || WorkspaceService.CurrentUserIsAdminInContext();
		}
		#endregion
	}
}
