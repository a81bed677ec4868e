/*
 * Opens the relationship browser for the test case's owner entity within the current deviance
 * context. It lists activity diagrams, reached through the relationship filter below.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands {
    [CommandPosition(1400)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class TestCaseCommandsGotoActDiagramsCommand : GenericViewModelCommand {
        /// <summary>
        /// Each pair gives a relationship name and the property to follow on it. Here
        /// ActDiagramRefinesTestCaseRshps is followed to SourceActivityDiagram.
        /// </summary>
        public static readonly List<Tuple<String, String>> ItemsFilter = new List<Tuple<String, String>> { new Tuple<string, string>("ActDiagramRefinesTestCaseRshps", "SourceActivityDiagram") };
        public override void Execute(ViewModel contextViewModel, object contextView) { OpenRelationshipBrowserService.OpenRelationshipBrowser(contextViewModel.OwnerEntityId, DevianceContextEntityId, "ActivityDiagram", ItemsFilter); }
    }
}
