/*
 * Offers "create hyperlink" in the project share menu. The menu's display name is passed through
 * BackstageMenuCommandService.BuildCommandNameConsideringProjectStereoType, starting from the base
 * name. Execute finds the organization browser's project view model for the share menu's entity id
 * and gives it, with the id, to LinkCreatorService.TrySaveArtefactAsHyperlink. CanExecute follows
 * the same listing-or-admin rule as the organization share menu commands.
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
	/// The command is tied to ProjectShareMenuViewModel by type name. Position 200 places it
	/// between the project share menu's link-file command (100) and its link-mail command (300).
	/// </summary>
	[CommandContextAttribute("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectShareMenuViewModel")]
	[CommandPositionAttribute(200)]
	[CommandRequiredAccessRight(AccessKind.Create)]
	public class ProjectShareMenuCommandsCreateHyperlinkCommand : ViewModelCommand<ViewModel>
	{
		#region Properties
		/// <inheritdoc/>
		public override string Name => BackstageMenuCommandService.BuildCommandNameConsideringProjectStereoType(base.Name);
		#endregion

		#region Override methods
		/// <summary>
		/// Durchführung.
		/// </summary>
		/// <param name="contextViewModel">Kontext-ViewModel.</param>
		/// <param name="contextView">Kontextansicht.</param>
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			// The context is the share menu, so the project view model is fetched by EntityId
			// through QueryViewModel and passed as context; the same id is the second argument.
			LinkCreatorService.TrySaveArtefactAsHyperlink(ViewModelService.QueryViewModel<OrganizationBrowserProjectViewModel>(contextViewModel.EntityId), contextViewModel.EntityId);
		}

		/// <summary>
		/// Kann ausgeführt werden.
		/// </summary>
		/// <param name="contextViewModel">Kontext.</param>
		/// <returns>Akzeptierung des Betriebs.</returns>
		public override bool CanExecute(ViewModel contextViewModel)
		{
			// This reads as (context not null && listable) || database admin || admin in the
			// workspace context. For example, a user who is not an administrator and whose context
			// fails HasAccessRightsToBeListed gets false.
			return contextViewModel != null && contextViewModel.HasAccessRightsToBeListed() || ApplicationService.ActiveDatabaseUser is { IsAdministrator: true } || WorkspaceService.CurrentUserIsAdminInContext();
		}
		#endregion
	}
}
