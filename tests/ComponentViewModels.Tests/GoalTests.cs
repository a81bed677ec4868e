/*
 * Tests goal-related view models and commands: go-to-definition from a stakeholder correlation,
 * the default and generic commands that goal diagram entries and links offer, the access a command
 * needs, dropping a goal onto a use case node, and diagram cleanup after showing a context. xUnit
 * makes a new instance for every test, so the constructor starts the Component and sets the cursor
 * service before each one. Each test loads its view models from view data through
 * Component.Loaded. Server answers are scripted with Component.Server.OperationAnswer, and opened
 * panes are read back from the calls recorded on Component.Panes.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewModels;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Extensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using RiaFramework.Client.Tests;
using Xunit;
using UseCases = Ixtevo.Objectif.Components.UseCaseComponent;

namespace ComponentViewModels.Tests
{
    public class GoalTests
    {
        /// <summary>
        /// Both stakeholder ids in the go-to-definition test use this type, so they differ only by
        /// their id, "7" against "8".
        /// </summary>
        private const string StakeholderType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Stakeholder";

        public GoalTests()
        {
            Component.Start();
            // The cursor service is replaced before any command runs, with the object of a
            // Recorder over ICursorService.
            ViewModelService.SetCursorService(new Recorder<ICursorService>().Object);
        }

        [Fact]
        public void CorrelationTo_GoesToTheStakeholderItEndsAt_EvenWhenTheBrowserNamesAnotherToPreload()
        {
            // Target is where the correlation ends, and it is the only package the browser should
            // select.
            var target = new EntityId(StakeholderType, "7", 1);
            // The browser answer names this id as the one to preload, so the test shows that the
            // preload hint does not decide the selection.
            var other = new EntityId(StakeholderType, "8", 1);
            var correlation = Component.Loaded<StakeholderCorrelationToRshipViewModel>(new StakeholderCorrelationToRshipViewData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.StakeholderCorrelationRship", "5", 1),
                CorrelationToStakeholder = new StakeholderDialogStakeholderViewData { EntityId = target, Name = "Target" }
            });
            // Only the go-to-definition query gets a browser context, and every other operation is
            // answered with null. The context lists both stakeholders, and its EntityIdToPreload
            // points at "8", not at the correlation's end.
            Component.Server.OperationAnswer = operation => operation == "QueryBrowserForGotoDefinition" ? new SystemContextViewData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Project", "1", 1),
                EntityIdToPreload = other,
                Packages = new ViewDataCollection<ViewData>(new List<ViewData>
                {
                    new StakeholderDialogStakeholderViewData { EntityId = target, Name = "Target" },
                    new StakeholderDialogStakeholderViewData { EntityId = other, Name = "Other" }
                })
            } : null;

            // Running the command queries the server and opens the browser pane, and the test
            // reads that pane back from the recorded calls.
            Component.Command(correlation, typeof(StakeholderCorrelationToRshipViewGotoDefinitionCommand)).Execute(correlation, null);

            // Single fails unless OpenBrowserPane was called exactly once, and the pane's view
            // model is the first argument of that call.
            var browser = (SystemContextViewModel)Component.Panes.CallsOf("OpenBrowserPane").Single()[0];
            // Each id occurs in exactly one package, so Single finds it. "7" must be selected
            // because the correlation's CorrelationToStakeholder ends there.
            Assert.True(browser.Packages.Single(p => p.EntityId.Id == "7").IsSelected);
            Assert.False(browser.Packages.Single(p => p.EntityId.Id == "8").IsSelected);
        }

        [Fact]
        public void GoalDiagramEntry_OffersItsOpenCommandAsTheDefaultADoubleClickRuns()
        {
            // AccessKind.All is set so that missing rights cannot hide the open command from
            // GetDefaultCommand.
            var diagram = Component.Loaded<GoalDiagramViewModel>(new GoalDiagramViewData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram", "4", 1) { ElementAccessKind = AccessKind.All }
            });

            // 107's DefaultCommandOnDoubleClickStateMachine asks so, through CommandService's generic commands.
            Assert.IsType<GoalDiagramCommandsOpenCommand>(diagram.GetDefaultCommand(ClientKind.Client, false));
        }

        [Fact]
        public void DerivingGoalLink_OffersGenericCommandsOnlyInRevisions()
        {
            // The link is given full access, so the flags below are not shaped by missing rights.
            var link = Component.Loaded<DerivingGoalViewModel>(new DerivingGoalViewData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.GoalDerivedReqRshp", "6", 1) { ElementAccessKind = AccessKind.All }
            });

            // The row's context menu (089's ContextMenuExtension) asks these, and CommandService its generic commands.
            Assert.False(link.ShowDynamicCommands);
            // Generic entity commands are hidden while their revision variants are shown, so a
            // context menu offers only the revision commands.
            Assert.False(link.ShowGenericEntityCommands);
            Assert.True(link.ShowGenericEntityRevisionCommands);
        }

        [Fact]
        public void GoalWithReadAccessOnly_MayOpenTheDiagramsThatShowIt()
        {
            // The goal has Read and List but neither Create nor any write right.
            var readOnlyGoal = new EntityId("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal", "2", 1) { ElementAccessKind = AccessKind.Read | AccessKind.List };

            // Going to the diagrams that show a goal is allowed with only this access.
            Assert.True(readOnlyGoal.HasContextRequiredAccessKindToExecuteCommand(new GoalCommandsGotoDiagramsCommand()));
        }

        [Fact]
        public void GoalDraggedOntoAUseCaseNodeOfADiagram_MayBeDroppedThere()
        {
            // The goal and the use case both carry full access. The node's own id sets none, so
            // only its UseCase view data has rights.
            var goal = Component.Loaded<GoalViewModel>(new GoalViewData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal", "2", 1) { ElementAccessKind = AccessKind.All }
            });
            var useCaseNode = Component.Loaded<UseCases.UseCaseViewModels.UseCaseDiagramUseCaseNodeViewModel>(new UseCases.UseCaseViewDatas.UseCaseDiagramUseCaseNodeViewData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseDiagramUseCaseNode", "4", 1),
                UseCase = new UseCases.UseCaseViewDatas.UseCaseNodeUseCaseViewData { EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.UseCase", "40", 1) { ElementAccessKind = AccessKind.All } }
            });

            // OnItem means the goal is dropped onto the node itself rather than above or below it.
            Assert.True(new GoalRelationshipDroppable().IsDroppableOn(goal, useCaseNode, DragDropType.OnItem));
        }

        /// <summary>Reaches the cleanup ShowNodeContextCommand runs once the context is inserted.</summary>
        private sealed class ShowContextCleanup : GoalNodeViewShowContextCommand
        {
            /// <summary>
            /// The diagram is passed straight to the cleanup, with no context inserted first, so
            /// only the removal of temporary items runs.
            /// </summary>
            public void Clear(GoalDiagramWindowModel diagram) => ClearTempLinksAndParts(diagram);
        }

        [Fact]
        public void ShowContextCleanup_RemovesTheTemporaryAndLinksAndKeepsTheOthers()
        {
            var node = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.GoalNode", "9", 1);
            // Each and-link starts and ends at the same node, so the links differ only in their
            // ids.
            GoalAndLinkViewData AndLink(string id) => new GoalAndLinkViewData { EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.GoalAndLink", id, 1), SourceNodeId = node, TargetNodeId = node };
            var diagram = Component.Loaded<GoalDiagramWindowModel>(new GoalDiagramWindowData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram", "3", 1),
                GoalAndLinks = new ViewDataCollection<GoalAndLinkViewData>(new List<GoalAndLinkViewData> { AndLink("4"), AndLink("5") })
            });
            // Only the first link, "4", is marked temporary, and this is done after loading, on
            // the view model.
            diagram.GoalAndLinks[0].IsTemporary = true;

            new ShowContextCleanup().Clear(diagram);

            // Single fails unless exactly one link is left, and that link must be the
            // non-temporary "5".
            Assert.Equal("5", diagram.GoalAndLinks.Single().EntityId.Id);
        }

        [Fact]
        public void CorrelationTo_WithoutATargetStakeholder_GivesNoDevianceContextId()
        {
            // The view data has no CorrelationToStakeholder, so the correlation has no end to take
            // an id from.
            var correlation = Component.Loaded<StakeholderCorrelationToRshipViewModel>(new StakeholderCorrelationToRshipViewData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.StakeholderCorrelationRship", "9", 1)
            });

            // ToList runs the sequence before Assert.Empty checks it.
            Assert.Empty(correlation.DevianceCommandContextEntityIds.ToList());
        }
    }
}
