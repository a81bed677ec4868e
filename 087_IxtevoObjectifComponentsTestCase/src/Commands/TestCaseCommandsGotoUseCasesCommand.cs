/*
 * Opens the relationship browser for a test case's owning entity, showing UseCase items. The
 * browser is restricted by a shared filter with one pair: "TestCaseVerifyUseCaseRshps" and
 * "TargetUseCase".
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    [CommandPosition(1700)]
	[GenericeCommandForEntityType("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class TestCaseCommandsGotoUseCasesCommand : GenericViewModelCommand
    {
        /// <summary>
        /// The filter is built once and shared by every instance of this command. It holds exactly
        /// one string pair.
        /// </summary>
        public static readonly List<Tuple<String, String>> ItemsFilter = new List<Tuple<string, string>> (new [] { new Tuple<string, string>("TestCaseVerifyUseCaseRshps", "TargetUseCase") });
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // The browser opens on the owner entity rather than on the view model.
            // DevianceContextEntityId comes from the base class, and "UseCase" names the item type
            // to show.
            OpenRelationshipBrowserService.OpenRelationshipBrowser(contextViewModel.OwnerEntityId, DevianceContextEntityId, "UseCase", ItemsFilter);
        }
    }
}
