/*
 * Tests activity-model view models: the operation the use case's assign-activity-diagram command
 * sends, where an activity diagram with only nodes starts its viewport, and how a region writes a
 * changed IntermediaryId into its view data. The Component is started before each test, and server
 * calls are read back from Component.Server.Operations.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Commands;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Xunit;

namespace ComponentViewModels.Tests
{
    public class ModelActivityTests
    {
        public ModelActivityTests() => Component.Start();

        [Fact]
        public void UseCase_AsksTheModelActivityUseCaseServiceForTheActivityDiagramsToAssign()
        {
            // A plain EntityContextViewModel stands for the use case. Only its id's type and its
            // full access make it one.
            var useCase = Component.Loaded<EntityContextViewModel>(new EntityContextViewData { EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase", "6", 1) { ElementAccessKind = AccessKind.All } });
            // The generic commands for this view model must contain exactly one assign command, or
            // Single fails.
            var assign = CommandService.GetGenericViewModelCommands(useCase, true).OfType<UseCaseCommandsAssignActivityDiagramCommand>().Single();
            // Every operation gets the same dialog data, whatever its name.
            Component.Server.OperationAnswer = operation => new SelectElementsDialogData { EntityId = new EntityId("Dialog", "9", 1) };

            // QueryDialog is called directly, so only the query step runs, not the whole command.
            assign.QueryDialog(useCase);

            // The whole list is compared, so the query must be the only operation sent.
            Assert.Equal(new[] { "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityServices.UseCaseExtensionService/QueryBrowserForActivityDialogAssignment" }, Component.Server.Operations);
        }

        [Fact]
        public void Diagram_WithNodesButNoRegionsStartsItsViewportBeforeTheTopLeftNode()
        {
            // The diagram has one node at X 250 and Y 120, sized 100 by 50, and no regions.
            var diagram = Component.Loaded<ActivityDiagramWindowModel>(new ActivityDiagramWindowData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityDiagram", "3", 1),
                ActivityActionNodes = new ViewDataCollection<ActivityActionNodeViewData>(new List<ActivityActionNodeViewData>
                {
                    new ActivityActionNodeViewData { EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityActionNode", "4", 1), X = 250, Y = 120, Width = 100, Height = 50 }
                })
            });

            // The expected 150 and 70 lie 100 and 50 before the node's X of 250 and Y of 120.
            // These equal its Width and Height here, so the test cannot tell a fixed margin from
            // an offset taken from the node's size.
            Assert.Equal(150, diagram.CalculateViewPortX());
            Assert.Equal(70, diagram.CalculateViewPortY());
        }

        [Fact]
        public void ActivityRegion_ChangedIntermediaryIdIsWrittenToTheViewData()
        {
            var region = new ActivityRegionViewModel();
            // The region is made directly rather than through Component.Loaded, and InitNew gives
            // it its view data.
            region.InitNew();
            region.IntermediaryId = "region-1";

            // The value is read back from the view data, not from the property that was set.
            Assert.Equal("region-1", region.GetViewData<ActivityRegionViewData>().IntermediaryId);
        }
    }
}
