/*
 * Tests rules of the client framework as component code meets them: when a command may run, how a
 * deleted element is refreshed and the error rethrown, how a review comment saved in a pane is
 * reread from the server, and how a refused node collapse renews a diagram without a query. The
 * constructor starts Component and installs a recorded cursor service before each test.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;
using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterClient;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using RiaFramework.Client.Tests;
using Xunit;

namespace ComponentViewModels.Tests
{
    /// <summary>
    /// The client framework's rules (146's commands and view model service) as the components'
    /// commands and machines run into them.
    /// </summary>
    public class ViewModelServiceTests
    {
        public ViewModelServiceTests()
        {
            Component.Start();
            ViewModelService.SetCursorService(new Recorder<ICursorService>().Object);
        }

        [Fact]
        public void ACommandRunsOnlyForItsContextTypeAndWhileItCanExecute()
        {
            // The value's name serves as both its entity id and its Name.
            EnumPropertyTypeValueViewData Value(string name, long position) => new EnumPropertyTypeValueViewData { EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.EnumPropertyTypeValue", name, 1), Name = name, Position = position };
            var priority = Component.Loaded<EnumPropertyTypeViewModel>(new EnumPropertyTypeViewData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.EnumPropertyType", "1", 1),
                Values = new ViewDataCollection<EnumPropertyTypeValueViewData>(new List<EnumPropertyTypeValueViewData> { Value("Low", 1), Value("High", 2), Value("Middle", 3) }),
            });
            // (the list ends in the row for a new value)
            IEnumerable<string> Order() => priority.Values.Where(v => v.Name != null).OrderBy(v => v.Position).Select(v => v.Name);
            // Lowering a value's position moves it earlier in Order().
            IViewModelCommand moveUp = Component.Command(priority, typeof(EnumPropertyTypeViewDecreaseValuePositionCommand));
            var high = priority.Values.Single(v => v.Name == "High");
            var middle = priority.Values.Single(v => v.Name == "Middle");

            // Two values selected: the command can't run, so nothing moves.
            high.IsSelected = true;
            middle.IsSelected = true;
            moveUp.Execute(priority, null);
            Assert.Equal(new[] { "Low", "High", "Middle" }, Order());
            // A view model of another type is no context for it.
            moveUp.Execute(middle, null);

            high.IsSelected = false;
            // Only Middle is selected now. Its position drops past High's, so the order becomes
            // Low, Middle, High.
            moveUp.Execute(priority, null);
            Assert.Equal(new[] { "Low", "Middle", "High" }, Order());
        }

        [Fact]
        public void ACommandFindingItsElementDeletedRefreshesItThroughTheServerAndRethrows()
        {
            var elementId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase", "6", 1);
            var element = Component.Loaded<EntityContextViewModel>(new EntityContextViewData { EntityId = elementId });
            // Every server operation fails with EntityDeleted.
            Component.Server.OperationAnswer = operation => throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
            // A state machine command built by hand with a header and an event id, not taken from
            // the element's command list.
            IViewModelCommand approve = new StateMachineCommand<ViewModel> { Header = "Approve", EventId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.EventType", "4", 1) };

            // The rethrown exception keeps its EntityDeleted kind.
            Assert.Equal(MultiUserExceptionKind.EntityDeleted, Assert.Throws<MultiUserException>(() => approve.Execute(element, null)).Kind);

            // The refresh is a single query for the element's own ViewDataId.
            Assert.Equal(element.ViewDataId, Component.Server.Queries.Single().ViewDataId);
        }

        [Fact]
        public void AReviewCommentSavedInItsPaneIsReadAgainFromTheServerPastTheCache()
        {
            // The comment holds the edited text "typed", while the server will answer with
            // "stored".
            var comment = Component.Loaded<ReviewCommentDialogModel>(new ReviewCommentDialogData { EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.ReviewComment", "3", 1), Comment = "typed", ReviewName = "Design review" });
            // Marks the dialog as shown inside a pane.
            comment.IsPaneContext = true;
            Component.Server.QueryAnswer = request => new ReviewCommentDialogData { EntityId = comment.EntityId, Comment = "stored", ReviewName = "Design review" };

            Component.Command(comment, typeof(ReviewCommentDialogSaveCommand)).Execute(comment, null);

            // The update carries the edited text.
            Assert.Equal("typed", Assert.IsType<ReviewCommentDialogData>(Component.Server.Updated.Single()).Comment);
            // RefreshViews records one refresh call, made with true.
            Assert.Equal(new[] { true }, Component.Server.RefreshViews);
            // After the save, the comment shows the text the server answered with, not the text
            // typed.
            Assert.Equal("stored", comment.Comment);
        }

        [Fact]
        public void ANodeCollapseTheServerRefusesRenewsTheDiagramFromItsOwnDataWithoutAskingTheServer()
        {
            // A diagram with one expanded node, 100 wide and 200 high, with All access.
            var diagram = Component.Loaded<RequirementsDiagramWindowModel>(new RequirementsDiagramWindowData
            {
                EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.RequirementsDiagram", "9", 1) { ElementAccessKind = AccessKind.All },
                RequirementNodes = new ViewDataCollection<RequirementNodeViewData>(new List<RequirementNodeViewData>
                {
                    new RequirementNodeViewData { EntityId = new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities.RequirementNode", "1", 1) { ElementAccessKind = AccessKind.All }, IntermediaryId = "1", X = 0, Y = 0, Width = 100, Height = 200, IsExpanded = true },
                }),
            });
            var node = diagram.Nodes.Single();
            // Another user changed the diagram meanwhile; its own data is renewed.
            Component.Server.QueryAnswer = request => throw new MultiUserException(MultiUserExceptionKind.ElementLockByAnotherUser);
            // Set dirty so that the final assertion shows the renewal clears it.
            diagram.IsDirty = true;

            // Collapsing the node to a height of 40.
            new CollapseExpandNodeStateMachine().Click(new CollapseExpandNodeStateMachine.ClickEventParams { ViewModel = node, CollapsedHeight = 40 });

            // The collapsed node is still sent as an update, with IsExpanded false.
            Assert.False(Assert.IsType<RequirementNodeViewData>(Component.Server.Updated.Single()).IsExpanded);
            // No query is made, even though any query would throw.
            Assert.Empty(Component.Server.Queries);
            Assert.False(diagram.IsDirty);
        }
    }
}
