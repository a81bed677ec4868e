/*
 * Offers "create link mail" in the organization share menu. From the share menu's entity id the
 * command fetches the organization browser's organization view model, then calls
 * LinkCreatorService.TryCreateLinkMail with it and the id. CanExecute follows the same rule as the
 * other organization share menu link commands: the context must be listable, or the user must be
 * an administrator.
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
	/// The context is OrganizationShareMenuViewModel, named as a string. Position 300 puts this
	/// command last, after the share menu's link file (100) and hyperlink (200) entries.
	/// </summary>
	[CommandContextAttribute("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.OrganizationShareMenuViewModel")]
	[CommandPositionAttribute(300)]
	[CommandRequiredAccessRight(AccessKind.Create)]
	public class OrganizationShareMenuCommandsCreateLinkMailCommand : ViewModelCommand<ViewModel>
	{
		#region Override methods
		/// <summary>
		/// Ausführung.
		/// </summary>
		/// <param name="contextViewModel">Kontext-ViewModel.</param>
		/// <param name="contextView">Kontextansicht.</param>
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			// The organization view model is looked up through ViewModelService rather than taken
			// from the context, because the context here is the share menu.
			LinkCreatorService.TryCreateLinkMail(ViewModelService.QueryViewModel<OrganizationBrowserOrganizationViewModel>(contextViewModel.EntityId), contextViewModel.EntityId);
		}

		/// <summary>
		/// Kann ausgeführt werden.
		/// </summary>
		/// <param name="contextViewModel">Kontext.</param>
		/// <returns>Akzeptierung des Betriebs.</returns>
		public override bool CanExecute(ViewModel contextViewModel)
		{
			// With && binding before ||, a null context still yields true when the active database
			// user is an administrator or CurrentUserIsAdminInContext returns true; otherwise the
			// context must be non-null and pass HasAccessRightsToBeListed.
			return contextViewModel != null && contextViewModel.HasAccessRightsToBeListed() || ApplicationService.ActiveDatabaseUser is { IsAdministrator: true } || WorkspaceService.CurrentUserIsAdminInContext();
		}
		#endregion
	}
}
