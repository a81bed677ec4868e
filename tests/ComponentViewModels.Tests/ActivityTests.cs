/*
 * Tests activity view models over the faked client. One test follows a control flow to its target
 * activity and opens a browser there; the others check how dialogs and views keep validation
 * errors and view data in step with property changes. Most tests build a view model directly or
 * through Component.Loaded, change properties in a set order, and then read either the
 * IDataErrorInfo error for one property or the view data behind the model. The constructor also
 * replaces the cursor service with a recording proxy.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using RiaFramework.Client.Tests;
using Xunit;

namespace ComponentViewModels.Tests
{
    public class ActivityTests
    {
        private const string ActivityType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";

        public ActivityTests()
        {
            Component.Start();
            // Commands may set the cursor; the recorder takes those calls and answers with
            // defaults, so no real window is needed.
            ViewModelService.SetCursorService(new Recorder<ICursorService>().Object);
        }

        [Fact]
        public void OutputControlFlow_GotoDefinitionAsksForTheTargetActivityAndOpensTheBrowserOnIt()
        {
            // The flow's target activity has id 7, distinct from the flow's own id 5, so the
            // assertions can tell which of the two was sent.
            var target = new EntityId(ActivityType, "7", 1);
            var controlFlow = Component.Loaded<ActivityDialogOutputControlFlowViewModel>(new ActivityDialogOutputControlFlowViewData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.ControlFlow", "5", 1),
                TargetActivityId = target,
                TargetActivityName = "Target"
            });
            // Only the goto query gets an answer: a system context for the project, set to preload
            // the target. Every other operation yields null.
            Component.Server.OperationAnswer = operation => operation == "QueryBrowserForGotoActivityDefinition" ? new SystemContextViewData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.Project", "1", 1),
                EntityIdToPreload = target
            } : null;

            // Under Mono the command scan skips ActivityViewModels (a nested type holds a WPF
            // Visibility), so the command is taken as the scan would build it.
            IViewModelCommand command = new ActivityDialogOutputControlFlowViewGotoDefinitionCommand();
            // Running the command on the flow calls the server operation and opens a pane from its
            // answer.
            command.Execute(controlFlow, null);

            // The browser is asked for the activity the flow leads to, not for the flow itself.
            Assert.Equal("Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService/QueryBrowserForGotoActivityDefinition",
                Component.Server.Operations.Single());
            // The preloaded id is 7, the target activity, not 5, the control flow.
            Assert.Equal("7", ((QueryBrowserInfoData)Component.Server.OperationInputs.Single()).PreLoadedEntityId.Id);
            // The pane receives a SystemContextViewModel, matching the SystemContextViewData the
            // server returned.
            Assert.IsType<SystemContextViewModel>(Component.Panes.CallsOf("OpenBrowserPane").Single()[0]);
        }

        [Fact]
        public void ActivityCost_DuplicateNameErrorStaysAfterTheNameIsEdited()
        {
            var cost = new ActivityCostViewModel();
            // The flag is set before the name is edited; the test checks that the later name
            // change does not clear it.
            cost.HasDuplicateName = true;
            cost.Name = "Travel";

            // A non-empty error text for HasDuplicateName means the validation error is still
            // reported.
            Assert.False(string.IsNullOrEmpty(((System.ComponentModel.IDataErrorInfo)cost)["HasDuplicateName"]));
        }

        [Fact]
        public void RealizeRequirements_ChangedTimeUnitIsWrittenToTheViewData()
        {
            var view = new ActivityRealizeRequirementsViewModel();
            // InitNew gives the view fresh view data for the setter to write into.
            view.InitNew();
            view.TimeUnit = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit.Day;

            // Reading it back through GetViewData shows the setter wrote through to the view data
            // and did not only keep the value in the model.
            Assert.Equal(Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit.Day,
                view.GetViewData<ActivityRealizeRequirementsViewData>().TimeUnit);
        }

        [Fact]
        public void CumulativeFlowDiagram_PackageIdErrorClearsWhenTheScopeTurnsToProject()
        {
            var dialog = new CumulativeFlowDiagramDialogModel();
            // The dialog first takes the Package scope, and another property is changed while that
            // scope holds.
            dialog.ContextKind = Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Enums.CumulativeFlowDiagramContextKind.Package;
            // Negating the current value makes this a real change, whatever the default is.
            dialog.DisplayRequirementCount = !dialog.DisplayRequirementCount;
            dialog.ContextKind = Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Enums.CumulativeFlowDiagramContextKind.Project;

            // Once the scope is Project, no error is reported for ContextPackageId.
            Assert.True(string.IsNullOrEmpty(((System.ComponentModel.IDataErrorInfo)dialog)["ContextPackageId"]));
        }

        [Fact]
        public void ReplaceResourceDialog_KeepsTheProposalsItsDataAlreadyCarries()
        {
            var replaced = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityResource", "3", 1);
            var bob = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser", "8", 1);
            // Besides the resource being replaced, the data already holds Bob both as available
            // and as selected.
            var dialog = Component.Loaded<ReplaceActivityResourceDialogModel>(new ReplaceActivityResourceDialogData
            {
                EntityId = replaced,
                AssignedActivityResources = new ViewDataCollection<ActivityDialogActivityResourceViewData>(new List<ActivityDialogActivityResourceViewData> { new ActivityDialogActivityResourceViewData { EntityId = replaced } }),
                AvailableActivityResources = new ViewDataCollection<AvailableActivityResourceViewData>(new List<AvailableActivityResourceViewData> { new AvailableActivityResourceViewData { ProjectUserId = bob, Name = "Bob" } }),
                SelectedActivityResources = new ViewDataCollection<ActivityDialogActivityResourceViewData>(new List<ActivityDialogActivityResourceViewData> { new ActivityDialogActivityResourceViewData { ProjectUserId = bob, Name = "Bob" } })
            });

            // After loading, Bob is still the one selected resource the dialog shows.
            Assert.Equal("Bob", dialog.SelectedActivityResources.Single().Name);
        }
    }
}
