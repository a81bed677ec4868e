/*
 * Lets a user of the organization browser turn the project shown in its project view into a
 * hyperlink. The project view model and its entity id go unchanged to
 * LinkCreatorService.TrySaveArtefactAsHyperlink, just as the organization-view variant does.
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
    /// Position 1200 sits between the project view's link-file command (1100) and its link-mail
    /// command (1300); Create is the required access kind on the tag.
    /// </summary>
    [CommandPositionAttribute(1200)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class OrganizationBrowserProjectViewCreateHyperlinkCommand : ViewModelCommand<OrganizationBrowserProjectViewModel>
	{
		#region Override methods
		/// <summary>
		/// Ausführung.
		/// </summary>
		/// <param name="contextViewModel">Kontext-ViewModel.</param>
		/// <param name="contextView">Kontextansicht.</param>
		public override void Execute(OrganizationBrowserProjectViewModel contextViewModel, object contextView)
		{
			// No precondition is tested first; the view model is passed as context and its
			// EntityId as the target, and the result of the Try call is dropped.
			LinkCreatorService.TrySaveArtefactAsHyperlink(contextViewModel, contextViewModel.EntityId);
		}
		#endregion
	}
}
