/*
 * Lets a user of the organization browser save the organization shown in its organization view as
 * a link file. It hands the organization view model and its entity id straight to
 * LinkCreatorService.TrySaveArtefactAsLinkFile and adds no logic of its own.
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
    /// Position 1900 is the lowest of the three link commands for this view model, ahead of the
    /// hyperlink (2000) and link-mail (2100) commands; Create is the access kind it is tagged with.
    /// </summary>
    [CommandPositionAttribute(1900)]
	[CommandRequiredAccessRight(AccessKind.Create)]
	public class OrganizationBrowserOrganizationViewCreateLinkFileCommand : ViewModelCommand<OrganizationBrowserOrganizationViewModel>
	{
		#region Override methods
		/// <summary>
		/// Ausführung.
		/// </summary>
		/// <param name="contextViewModel">Kontext-ViewModel.</param>
		/// <param name="contextView">Kontextansicht.</param>
		public override void Execute(OrganizationBrowserOrganizationViewModel contextViewModel, object contextView)
		{
			// Nothing is checked before the call, and the Try method's result is ignored, so any
			// handling of failure rests with LinkCreatorService.
			LinkCreatorService.TrySaveArtefactAsLinkFile(contextViewModel, contextViewModel.EntityId);
		}
		#endregion
	}
}
