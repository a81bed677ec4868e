/*
 * Lets a user of the organization browser create a link mail for the organization shown in the
 * organization view. It forwards that view model and its entity id to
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
    /// Position 2100 puts this last of the three link commands on this view model, after link file
    /// (1900) and hyperlink (2000); it carries Create as its required access kind.
    /// </summary>
    [CommandPositionAttribute(2100)]
	[CommandRequiredAccessRight(AccessKind.Create)]
	public class OrganizationBrowserOrganizationViewCreateLinkMailCommand : ViewModelCommand<OrganizationBrowserOrganizationViewModel>
	{
		#region Override methods
		/// <summary>
		/// Ausführung.
		/// </summary>
		/// <param name="contextViewModel">Kontext-ViewModel.</param>
		/// <param name="contextView">Kontextansicht.</param>
		public override void Execute(OrganizationBrowserOrganizationViewModel contextViewModel, object contextView)
		{
			// The same view model is passed as context and, through EntityId, as the element the
			// mail refers to.
			LinkCreatorService.TryCreateLinkMail(contextViewModel, contextViewModel.EntityId);
		}
		#endregion
	}
}
