/*
 * Calls operations of the model activity services through ModelServiceFactory.ExecuteCommand. Each
 * call gives the full service type name, the operation name, a context object and a list of view
 * data. Each test checks the exception an operation raises on input it refuses. The first argument
 * is null in every call, and none of these cases reaches a database.
 */
namespace ModelActivityServices.Tests
{
    using System;
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Xunit;

    /// <summary>
    /// The server reaches each operation by the service id and operation id the client sends
    /// (ModelServiceFactory). These run the operations up to the checks they make before they
    /// read the database; the rest of each job waits for a database.
    /// </summary>
    public class ModelActivityServiceOperationTests
    {
        /// <summary>
        /// Namespace prefix; each test appends the service class name.
        /// </summary>
        private const string Services = "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityServices.";

        [Fact]
        public void RefineAction_RefusesAContextThatIsNoActionNode()
        {
            // A plain object as context is refused with an ArgumentException whose message names
            // the node type expected.
            var e = Assert.Throws<ArgumentException>(() => ModelServiceFactory.ExecuteCommand(null, Services + "ModelActivityService", "RefineAction", new object(), new List<ViewData>()));
            Assert.Contains("ActivityActionNode", e.Message);
        }

        [Fact]
        public void RefineUseCaseByActivityDiagram_AsksForAPackageFirst()
        {
            var dialog = new UseCaseRefineActDiagramDialogData { ActivityDiagramName = "Checkout" };
            // A dialog with a diagram name but no package makes the operation throw a plain
            // Exception. Its message is the _MESSAGE_| prefix followed by a resource key.
            var e = Assert.Throws<Exception>(() => ModelServiceFactory.ExecuteCommand(null, Services + "UseCaseExtensionService", "RefineUseCaseByActivityDiagram", null, new List<ViewData> { dialog }));
            Assert.Equal("_MESSAGE_|ModelActivityComponent_Messages_PackageMustBeSelected", e.Message);
        }

        [Fact]
        public void RefineTestCaseByActivityDiagram_AsksForAPackageFirst()
        {
            var dialog = new TestCaseRefineActDiagramDialogData { ActivityDiagramName = "Login" };
            // Test cases are checked the same way and come back with the same key.
            var e = Assert.Throws<Exception>(() => ModelServiceFactory.ExecuteCommand(null, Services + "TestCaseExtensionService", "RefineTestCaseByActivityDiagram", null, new List<ViewData> { dialog }));
            Assert.Equal("_MESSAGE_|ModelActivityComponent_Messages_PackageMustBeSelected", e.Message);
        }

        [Fact]
        public void DeleteLane_RefusesAnInputThatIsNoLaneRegionOrDiagram()
        {
            // Activity diagram view data alone is refused, and the exception message is exactly
            // the argument's name, with no further text.
            var e = Assert.Throws<ArgumentException>(() => ModelServiceFactory.ExecuteCommand(null, Services + "LaneModelService", "DeleteLane", null, new List<ViewData> { new ActivityDiagramViewData() }));
            Assert.Equal("inputViewDatas", e.Message);
        }
    }
}
