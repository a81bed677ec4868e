using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{ 
    /// <summary>
    /// Opens the generic relationship browser.
    /// Displays the TestCases, where the used / assigned Use Cases are connected with this UseCase.
    /// </summary>
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase")]
    [CommandPosition(2000)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class UseCaseCommandsGotoTestCasesCommand : GenericViewModelCommand
    {
        /// <summary>
        /// List of Tuples containing the selected Relationships to show.
        /// </summary>
        public static readonly List<System.Tuple<string, string>> ItemsFilter = new List<System.Tuple<string, string>>(new[] {
                new System.Tuple<string, string>("GetTestCaseVerifyUseCaseRshps", "SourceTestCase") });

        /// <inheritdoc />
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            // Shows only test cases reached through the GetTestCaseVerifyUseCaseRshps
            // relationship, with each test case taken from SourceTestCase.
            OpenRelationshipBrowserService.OpenRelationshipBrowser(contextViewModel.OwnerEntityId, DevianceContextEntityId, "TestCase", ItemsFilter);
        }
    }
}
