/*
 * Tests use case view models: a generalization between two unsaved diagram nodes, built from
 * either end, and how it is sent to the server by intermediary ids; a check-in whose save fails,
 * which must keep the lock and the editable state; and the generic commands offered for a use case
 * reference. Each test starts from Component.Start() in the constructor.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Xunit;

namespace ComponentViewModels.Tests
{
    public class UseCaseTests
    {
        public UseCaseTests() => Component.Start();

        [Fact]
        public void UseCaseDiagram_GeneralizationBetweenNewNodesReachesTheServerWithTheNodesItJoins()
        {
            var diagram = Component.Loaded<UseCaseDiagramWindowModel>(new UseCaseDiagramWindowData { EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.UseCaseDiagram", "3", 1) });
            // Two new, unsaved nodes are added to the diagram, so they have intermediary ids but
            // no entity ids.
            var general = diagram.CreateItemInUseCaseNodes(true);
            var special = diagram.CreateItemInUseCaseNodes(true);
            var builder = new UseCaseGeneralizationLinkContextBuilder();

            // The same generalization, found from either of its use cases, is drawn the same way.
            var fromGeneral = builder.BuildEdgeForSemanticElementId(diagram, general, special, "Specializations", null);
            // Same two nodes, in the other order and with the opposite role name.
            var fromSpecial = builder.BuildEdgeForSemanticElementId(diagram, special, general, "Generalizations", null);
            Assert.Equal(fromGeneral.SourceNodeIntermediaryId, fromSpecial.SourceNodeIntermediaryId);
            Assert.Equal(fromGeneral.TargetNodeIntermediaryId, fromSpecial.TargetNodeIntermediaryId);

            // Unsaved nodes have no ids yet: the diagram sent to the server names them by their
            // intermediary ids.
            var sent = diagram.GetViewData<UseCaseDiagramWindowData>().UseCaseGeneralizationLinks.Items;
            // Two links are sent, one for each builder call, and each names the same pair of
            // nodes.
            Assert.Equal(2, sent.Count);
            // Both pairs are sorted before they are compared, so a link counts whichever direction
            // it was stored in.
            Assert.All(sent, link => Assert.Equal(new[] { general.IntermediaryId, special.IntermediaryId }.OrderBy(i => i),
                new[] { link.SourceNodeIntermediaryId, link.TargetNodeIntermediaryId }.OrderBy(i => i)));
        }

        [Fact]
        public void UseCaseDialog_CheckInWhoseSaveFailsKeepsTheLockAndTheEdits()
        {
            var dialog = Component.Loaded<UseCaseDialogModel>(new UseCaseDialogData { EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase", "4", 1) });
            // Checked out: editable.
            dialog.IsReadOnly = false;
            // Every query made during the check-in throws, which is how the save is refused here.
            Component.Server.QueryAnswer = request => throw new InvalidOperationException("The save is refused.");

            // The exception from the failed save reaches the caller of Execute.
            Assert.Throws<InvalidOperationException>(() => new UseCaseDialogCheckInCommand().Execute(dialog, false));

            // The use case stays locked and editable, and closing it still asks about the edits.
            Assert.DoesNotContain(Component.Server.Operations, operation => operation.EndsWith("/Unlock"));
            Assert.False(dialog.IsReadOnly);
            // A null DialogResult means the dialog has not been closed.
            Assert.Null(dialog.DialogResult);
        }

        [Fact]
        public void UseCaseReference_OffersTheGenericCommandsItsSettingsName()
        {
            var reference = Component.Loaded<UseCaseReferenceViewModel>(new UseCaseReferenceViewData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseReference", "6", 1) { ElementAccessKind = AccessKind.All }
            });

            // Its command settings name the generic kind: the tree asks without overriding them.
            Assert.Contains(CommandService.GetGenericViewModelCommands(reference), c => c is UseCaseReferenceCommandsDeleteUseCaseReferenceCommand);
        }
    }
}
