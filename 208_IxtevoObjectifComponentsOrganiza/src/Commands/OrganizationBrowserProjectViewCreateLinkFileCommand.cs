/*
 * Lets a user of the organization browser save the project shown in its project view as a link
 * file. The command forwards the project view model and its entity id to
 * LinkCreatorService.TrySaveArtefactAsLinkFile.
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
	/// Position 1100 is the lowest of the project view's three link commands, so it comes before
	/// hyperlink (1200) and link mail (1300); the command is tagged with Create access.
	/// </summary>
	[CommandPositionAttribute(1100)]
	[CommandRequiredAccessRight(AccessKind.Create)]
    public class OrganizationBrowserProjectViewCreateLinkFileCommand : ViewModelCommand<OrganizationBrowserProjectViewModel>
	{
		#region Override methods
		/// <summary>
		/// Ausführung.
		/// </summary>
		/// <param name="contextViewModel">Kontext-ViewModel.</param>
		/// <param name="contextView">Kontextansicht.</param>
		public override void Execute(OrganizationBrowserProjectViewModel contextViewModel, object contextView)
		{
			// The Try call's outcome is not checked, so any handling of failure lies inside
			// LinkCreatorService.
			LinkCreatorService.TrySaveArtefactAsLinkFile(contextViewModel, contextViewModel.EntityId);
		}
		#endregion
	}
}
