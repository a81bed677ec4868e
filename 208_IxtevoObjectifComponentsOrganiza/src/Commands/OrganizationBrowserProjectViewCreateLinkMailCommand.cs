/*
 * Lets a user of the organization browser create a link mail for the project shown in its project
 * view. It passes the project view model and its entity id to
 * LinkCreatorService.TryCreateLinkMail.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OrganizationBrowserComponent.OrganizationBrowserViewModels.Commands
{
    /// <summary>
    /// Position 1300 puts this command after the project view's link-file (1100) and hyperlink
    /// (1200) commands; it is tagged with Create as its required access kind.
    /// </summary>
    [CommandPositionAttribute(1300)]
	[CommandRequiredAccessRight(AccessKind.Create)]
	public class OrganizationBrowserProjectViewCreateLinkMailCommand : ViewModelCommand<OrganizationBrowserProjectViewModel>
	{
		#region Override methods
		/// <summary>
		/// Ausführung.
		/// </summary>
		/// <param name="contextViewModel">Kontext-ViewModel.</param>
		/// <param name="contextView">Kontextansicht.</param>
		public override void Execute(OrganizationBrowserProjectViewModel contextViewModel, object contextView)
		{
			// The view model serves as context, and its EntityId names the element the mail refers
			// to.
			LinkCreatorService.TryCreateLinkMail(contextViewModel, contextViewModel.EntityId);
		}
		#endregion
	}
}
