/*
 * Checks the show-labels command on one branch of a class aggregation link. Running it on a single
 * unique part saves the whole link once, with the common label and every branch label shown. The
 * link is loaded with two unique parts under its topmost shared part, and the test inspects the
 * saved view data the fake server recorded.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewModels;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewData;
using Xunit;

namespace ComponentViewModels.Tests
{
    public class ClassTests
    {
        private const string UniquePartType = "Ixtevo.Objectif.Components.EntityComponent.Entities.ClassAggregationUniquePart";

        public ClassTests() => Component.Start();

        [Fact]
        public void AggregationPart_ShowLabels_SavesTheLinkWithEveryBranchLabelShown()
        {
            var link = Component.Loaded<ClassAggregationLinkViewModel>(new ClassAggregationLinkViewData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.ClassAggregationLink", "1", 1),
                // Branches join at the source, so the source label is the common one.
                CurrentEdgeJoinKind = EdgeJoinKind.StartVertex,
                TopmostAggrSharedPart = new ClassAggregationSharedPartViewData
                {
                    EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.ClassAggregationSharedPart", "2", 1),
                    UniqueAggregationParts = new ViewDataCollection<ClassAggregationUniquePartViewData>(new List<ClassAggregationUniquePartViewData>
                    {
                        new ClassAggregationUniquePartViewData { EntityId = new EntityId(UniquePartType, "3", 1) },
                        new ClassAggregationUniquePartViewData { EntityId = new EntityId(UniquePartType, "4", 1) }
                    })
                }
            });
            // The command runs on the first branch only, part 3.
            var clicked = link.TopmostAggrSharedPart.UniqueAggregationParts.First();

            var command = Component.Command(clicked, typeof(ClassAggregationUniquePartViewShowLabelsCommand));
            Assert.True(command.CanExecute(clicked));
            command.Execute(clicked, null);

            // The whole link goes to the server: its common label and both branch labels shown.
            var saved = Assert.IsType<ClassAggregationLinkViewData>(Component.Server.Updated.Single());
            // The common label is the source label because the branches join at the start vertex.
            Assert.True(saved.IsSourceLabelVisible);
            // The saved link keeps both branches, in their original order of 3 then 4.
            Assert.Equal(new[] { "3", "4" }, saved.TopmostAggrSharedPart.UniqueAggregationParts.Items.Select(p => p.EntityId.Id));
            // Part 4 was never clicked, yet its label is shown as well.
            Assert.All(saved.TopmostAggrSharedPart.UniqueAggregationParts.Items, p => Assert.True(p.IsUniqueLabelVisible));
        }
    }
}
