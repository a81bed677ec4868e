/*
 * Tests requirement view models: go-to-definition from a deriving goal opens the browser with that
 * goal selected, a replace-dialog row loads without a target requirement, removing a depends-on
 * link needs more than Read and Create, and a diagram region writes a changed IntermediaryId into
 * its view data. Before each test, the constructor starts the Component and sets the cursor
 * service to a Recorder's object. Server answers are scripted through
 * Component.Server.OperationAnswer, and the opened browser is read from the calls recorded on
 * Component.Panes.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using RiaFramework.Client.Tests;
using Xunit;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace ComponentViewModels.Tests
{
    public class RequirementTests
    {
        private const string GoalType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Goal";

        public RequirementTests()
        {
            Component.Start();
            ViewModelService.SetCursorService(new Recorder<ICursorService>().Object);
        }

        [Fact]
        public void DerivingGoal_GoToDefinitionOpensTheBrowserWithTheGoalSelected()
        {
            var goal = new EntityId(GoalType, "7", 1);
            // The link's own id is "5", and its ServerElementId names the goal "7" that
            // go-to-definition should reach.
            var derivingGoal = Component.Loaded<DerivingGoalViewModel>(new DerivingGoalViewData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.GoalDerivedReqRshp", "5", 1),
                ServerElementId = goal,
                ServerElementName = "Goal"
            });
            // Only the go-to-definition query gets a browser context, and every other operation
            // gets null. Here EntityIdToPreload and the link's ServerElementId both name goal "7",
            // while "8" is a second package that must stay unselected.
            Component.Server.OperationAnswer = operation => operation == "QueryBrowserForGotoDefinition" ? new SystemContextViewData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Project", "1", 1),
                EntityIdToPreload = goal,
                Packages = new ViewDataCollection<ViewData>(new List<ViewData>
                {
                    new DerivingGoalViewData { EntityId = goal, ServerElementId = goal },
                    new DerivingGoalViewData { EntityId = new EntityId(GoalType, "8", 1) }
                })
            } : null;

            Component.Command(derivingGoal, typeof(DerivingGoalViewGotoDefinitionCommand)).Execute(derivingGoal, null);

            // The browser view model is the first argument of the single OpenBrowserPane call, and
            // Single fails if the pane was opened any other number of times.
            var browser = (SystemContextViewModel)Component.Panes.CallsOf("OpenBrowserPane").Single()[0];
            Assert.True(browser.Packages.Single(p => p.EntityId.Id == "7").IsSelected);
            Assert.False(browser.Packages.Single(p => p.EntityId.Id == "8").IsSelected);
        }

        [Fact]
        public void ReplaceDialogContainedRowWithoutTargetRequirement_Loads()
        {
            // The row's view data has only an EntityId, so the target requirement is never set.
            var row = Component.Loaded<ReplaceRequirementContainedReqViewModel>(new ReplaceRequirementContainedReqViewData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.ContainsReqRship", "5", 1)
            });

            // Loading succeeds and TargetRequirement stays null.
            Assert.Null(row.TargetRequirement);
        }

        [Fact]
        public void RequirementDialog_RemovingADependsOnLinkNeedsWriteRights()
        {
            // The requirement has Read and Create but no write right.
            var requirementWithAddRights = new EntityId("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement", "9", 1) { ElementAccessKind = AccessKind.Read | AccessKind.Create };

            // Removing a depends-on link is refused with only this access.
            Assert.False(requirementWithAddRights.HasContextRequiredAccessKindToExecuteCommand(new RequirementDialogRemoveDependsOnRequirementCommand()));
        }

        [Fact]
        public void RequirementsDiagramRegion_ChangedIntermediaryIdIsWrittenToTheViewData()
        {
            var region = new RequirementsDiagramRegionViewModel();
            // The region is made directly and given its view data by InitNew.
            region.InitNew();
            region.IntermediaryId = "region-1";

            Assert.Equal("region-1", region.GetViewData<RequirementsDiagramRegionViewData>().IntermediaryId);
        }
    }
}
