/*
 * Starts a link mail for a UserStoryBoard by passing the command's view model and
 * DevianceContextEntityId to LinkCreatorService.TryCreateLinkMail. Here it takes position 600, the
 * place the other two entities give their link file command. It carries a Write access right, and
 * duplicate-using warnings are off for the using block only.
 */
#pragma warning disable 0105

using System.Diagnostics.Contracts;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorViewModels;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
#pragma warning restore 0105

	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserStoryBoard")]     [CommandRequiredAccessRight(AccessKind.Write)]     [CommandPosition(600)]        public partial class UserStoryBoardCommandsCreateLinkMailCommand : GenericViewModelCommand
	{
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			// Execute performs no work of its own around this call. The entity is
			// DevianceContextEntityId, and contextView is ignored.
			LinkCreatorService.TryCreateLinkMail(contextViewModel, DevianceContextEntityId);
		}
	}
}
