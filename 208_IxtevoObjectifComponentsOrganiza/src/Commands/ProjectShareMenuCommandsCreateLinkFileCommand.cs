/*
 * Offers "save as link file" in the project share menu. Its visible name is derived by
 * BackstageMenuCommandService.BuildCommandNameConsideringProjectStereoType from the base name.
 * Execute resolves the organization browser's project view model for the share menu's entity id
 * and calls LinkCreatorService.TrySaveArtefactAsLinkFile with it and the id. The command is
 * available when the context is listable or the user is an administrator.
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
	/// The context type is ProjectShareMenuViewModel, given as a string; position 100 puts this
	/// command first, before hyperlink (200) and link mail (300).
	/// </summary>
	[CommandContextAttribute("Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.ProjectShareMenuViewModel")]
	[CommandPositionAttribute(100)]
	[CommandRequiredAccessRight(AccessKind.Create)]
	public class ProjectShareMenuCommandsCreateLinkFileCommand : ViewModelCommand<ViewModel>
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
			// Only the EntityId is taken from the share menu view model; the project view model
			// returned by QueryViewModel is what the link file is created from.
			LinkCreatorService.TrySaveArtefactAsLinkFile(ViewModelService.QueryViewModel<OrganizationBrowserProjectViewModel>(contextViewModel.EntityId), contextViewModel.EntityId);
		}

		/// <summary>
		/// Kann ausgeführt werden.
		/// </summary>
		/// <param name="contextViewModel">Kontext.</param>
		/// <returns>Akzeptierung des Betriebs.</returns>
		public override bool CanExecute(ViewModel contextViewModel)
		{
			// Since && is evaluated before ||, either administrator check alone makes the command
			// available, even with a null context. Without admin status, the context must be
			// non-null and pass HasAccessRightsToBeListed.
			return contextViewModel != null && contextViewModel.HasAccessRightsToBeListed() || ApplicationService.ActiveDatabaseUser is { IsAdministrator: true } || WorkspaceService.CurrentUserIsAdminInContext();
		}
		#endregion
	}
}
