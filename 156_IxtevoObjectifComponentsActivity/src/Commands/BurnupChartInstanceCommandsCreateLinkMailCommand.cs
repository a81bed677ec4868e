/*
 * Starts a link mail for a BurnupChartInstance by passing the command's view model and
 * DevianceContextEntityId to LinkCreatorService.TryCreateLinkMail. It is tagged with that entity
 * type name, a Write access right and position 400, between the open command at 300 and the
 * hyperlink command at 500. Duplicate-using warning CS0105 is off for the using block only.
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

	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.BurnupChartInstance")]     [CommandRequiredAccessRight(AccessKind.Write)]     [CommandPosition(400)]        public partial class BurnupChartInstanceCommandsCreateLinkMailCommand : GenericViewModelCommand
	{
		public override void Execute(ViewModel contextViewModel, object contextView)
		{
			// Nothing is checked before or after this call. contextView is unused and the entity
			// comes from DevianceContextEntityId.
			LinkCreatorService.TryCreateLinkMail(contextViewModel, DevianceContextEntityId);
		}
	}
}
