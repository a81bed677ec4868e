/*
 * Offers "create link mail" in the project share menu. Its display name comes from
 * BackstageMenuCommandService.BuildCommandNameConsideringProjectStereoType applied to the base
 * name. Execute looks up the organization browser's project view model for the share menu's entity
 * id and passes it, together with the id, to LinkCreatorService.TryCreateLinkMail. CanExecute
 * applies the listing-or-admin rule shared by the share menu link commands.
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
	/// The command is bound to ProjectShareMenuViewModel by type name; position 300 puts it after
	/// the project share menu's link-file (100) and hyperlink (200) commands.
	/// </summary>
	[CommandContextAttribute("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectShareMenuViewModel")]
	[CommandPositionAttribute(300)]
	[CommandRequiredAccessRight(AccessKind.Create)]
	public class ProjectShareMenuCommandsCreateLinkMailCommand : ViewModelCommand<ViewModel>
	{
		#region Properties
		/// <inheritdoc/>
		public override string Name => BackstageMenuCommandService.BuildCommandNameConsideringProjectStereoType(base.Name);
		#endregion

		#region Override methods
		/// <summary>
		/// Ausführung.
		/// </summary>
		/// <param name="contextViewModel">Kontext-ViewModel.</param>
		/// <param name="contextView">Kontextansicht.</param>
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			// QueryViewModel resolves the project view model with the share menu's EntityId, and
			// that view model, not the share menu, becomes the mail's context.
			LinkCreatorService.TryCreateLinkMail(ViewModelService.QueryViewModel<OrganizationBrowserProjectViewModel>(contextViewModel.EntityId), contextViewModel.EntityId);
		}

		/// <summary>
		/// Kann ausgeführt werden.
		/// </summary>
		/// <param name="contextViewModel">Kontext.</param>
		/// <returns>Akzeptierung des Betriebs.</returns>
		public override bool CanExecute(ViewModel contextViewModel)
		{
			// The expression is grouped as (context present && HasAccessRightsToBeListed) ||
			// IsAdministrator || CurrentUserIsAdminInContext. The property pattern yields false,
			// without throwing, when there is no active database user.
			return contextViewModel != null && contextViewModel.HasAccessRightsToBeListed() || ApplicationService.ActiveDatabaseUser is { IsAdministrator: true } || WorkspaceService.CurrentUserIsAdminInContext();
		}
		#endregion
	}
}
