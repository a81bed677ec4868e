/*
 * Checks that the generic commands offered for an element in the tree depend on its entity type.
 * An artifact and an artifact relationship that are otherwise alike each get their own delete
 * command, and the relationship also gets its history command.
 */
using System.Linq;
using Ixtevo.Objectif.Components.ArtifactComponent.ArtifactViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Xunit;

namespace ComponentViewModels.Tests
{
    public class ArtifactTests
    {
        public ArtifactTests() => Component.Start();

        [Fact]
        public void ArtifactAndItsRelationship_InTheTreeOfferTheirOwnDeleteAndHistory()
        {
            var artifact = new SimpleElementViewModel();
            // Both elements get AccessKind.All and differ only in entity type, so any difference
            // in their commands comes from the type.
            artifact.Init(new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact", "4", 1) { ElementAccessKind = AccessKind.All }, null);
            var relationship = new SimpleElementViewModel();
            relationship.Init(new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.ArtifactRelationship", "5", 1) { ElementAccessKind = AccessKind.All }, null);

            var artifactCommands = CommandService.GetGenericViewModelCommands(artifact, true).ToList();
            var relationshipCommands = CommandService.GetGenericViewModelCommands(relationship, true).ToList();

            Assert.Contains(artifactCommands, c => c is ArtifactGenericCommandsDeleteCommand);
            // The artifact must not also pick up the relationship's delete command.
            Assert.DoesNotContain(artifactCommands, c => c is ArtifactRelationshipGenericCommandsDeleteCommand);
            Assert.Contains(relationshipCommands, c => c is ArtifactRelationshipGenericCommandsDeleteCommand);
            Assert.Contains(relationshipCommands, c => c is ArtifactRelationshipGenericCommandsShowHistoryCommand);
        }
    }
}
