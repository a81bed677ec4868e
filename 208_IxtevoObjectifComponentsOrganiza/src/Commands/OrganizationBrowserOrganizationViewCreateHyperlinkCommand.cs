/*
 * Lets a user of the organization browser turn the organization shown in its organization view
 * into a hyperlink. The command passes that view model and the view model's entity id to
 * LinkCreatorService.TrySaveArtefactAsHyperlink.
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
    /// Position 2000 places this command between the link-file command (1900) and the link-mail
    /// command (2100) of the same view model; it is tagged with Create as its required access kind.
    /// </summary>
    [CommandPositionAttribute(2000)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class OrganizationBrowserOrganizationViewCreateHyperlinkCommand : ViewModelCommand<OrganizationBrowserOrganizationViewModel>
	{
		#region Override methods
		/// <summary>
		/// Ausführung.
		/// </summary>
		/// <param name="contextViewModel">Kontext-ViewModel.</param>
		/// <param name="contextView">Kontextansicht.</param>
		public override void Execute(OrganizationBrowserOrganizationViewModel contextViewModel, object contextView)
		{
			// The view model is both the context and the source of the id, and the outcome of the
			// Try call is not inspected here.
			LinkCreatorService.TrySaveArtefactAsHyperlink(contextViewModel, contextViewModel.EntityId);
		}
		#endregion
	}
}
