/*
 * Offers "create hyperlink" in the organization share menu. The command is typed to the base
 * ViewModel because its context is the share menu, not the organization view model. Execute looks
 * up the organization browser's organization view model for the same entity id and hands it to
 * LinkCreatorService. CanExecute lets the command run when the context may be listed, or when the
 * user is an administrator in the database or in the current workspace.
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
	/// The context type is named as a string, OrganizationShareMenuViewModel. Position 200 places
	/// this command between the share menu's link-file command (100) and its link-mail command
	/// (300).
	/// </summary>
	[CommandContextAttribute("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.OrganizationShareMenuViewModel")]
	[CommandPositionAttribute(200)]
	[CommandRequiredAccessRight(AccessKind.Create)]
	public class OrganizationShareMenuCommandsCreateHyperlinkCommand : ViewModelCommand<ViewModel>
	{
		#region Override methods
		/// <summary>
		/// Durchführung.
		/// </summary>
		/// <param name="contextViewModel">Kontext-ViewModel.</param>
		/// <param name="contextView">Kontextansicht.</param>
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			// QueryViewModel is keyed on the share menu's EntityId, so the link is created from
			// the organization view model for that entity; that id is also passed as the second
			// argument.
			LinkCreatorService.TrySaveArtefactAsHyperlink(ViewModelService.QueryViewModel<OrganizationBrowserOrganizationViewModel>(contextViewModel.EntityId), contextViewModel.EntityId);
		}

		/// <summary>
		/// Kann ausgeführt werden.
		/// </summary>
		/// <param name="contextViewModel">Kontext.</param>
		/// <returns>Akzeptierung des Betriebs.</returns>
		public override bool CanExecute(ViewModel contextViewModel)
		{
			// Because && binds tighter than ||, this evaluates as (context not null and listable)
			// or database admin or workspace admin. For example, with a null context and an active
			// user whose IsAdministrator is true, the result is true. The property pattern is
			// false when ActiveDatabaseUser is null.
			return contextViewModel != null && contextViewModel.HasAccessRightsToBeListed() || ApplicationService.ActiveDatabaseUser is { IsAdministrator: true } || WorkspaceService.CurrentUserIsAdminInContext();
		}
		#endregion
	}
}
