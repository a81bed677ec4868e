/*
 * Tests for the test case services. The first class reaches dialog and drag-drop operations by
 * their ids and checks that each one rejects a context of the wrong kind. It also checks when the
 * post-import updater agrees to renew test case identifiers. Against the database, the second
 * class checks the position a successor gets when the diagram extension recalculates order. The
 * third writes dialog rows through the view-data factory, each step in its own session: an added
 * successor row, and a step flagged deleted.
 */
namespace ComponentServices.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntitiesExportImport;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport;
    using Ixtevo.Objectif.Components.ExportImportBaseComponent.XmiExportImport.Enumerations;
    using Ixtevo.Objectif.Components.CoreComponent.ComponentDefinitionGenerator;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
    using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices;
    using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Persistence.Tests;

    using Xunit;

    /// <summary>
    /// 137 TestCaseServices, reached by the service and operation ids its clients (087, 293) send.
    /// The drops, derivations and dialogs read entities from the database and wait for it.
    /// </summary>
    public class TestCaseServicesTests
    {
        /// <summary>
        /// Prefix of the services' full type names, joined with the short service name to form the
        /// service id.
        /// </summary>
        private const string Services = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.";

        /// <summary>
        /// Unlike the other Execute helpers, this one passes a context object, which the operations
        /// check before doing anything else.
        /// </summary>
        private static ViewData Execute(string serviceId, string operationId, object context, params ViewData[] inputs)
        {
            return ModelServiceFactory.ExecuteCommand(null, serviceId, operationId, context, inputs, new List<Filter>());
        }

        [Fact]
        public void TestCaseOperationsTheClientSendsReachTheirMethods()
        {
            // a verifying test case is created from a requirement only
            var verify = Assert.Throws<ArgumentException>(() => Execute(Services + "TestCaseDialogService", "QueryCreateRequirementVerifyTestCaseDialogData", new IPackage()));
            // The message is exactly the name of the type that was expected.
            Assert.Equal("Requirement", verify.Message);
            // a successor is added to a test case only
            var successor = Assert.Throws<ArgumentException>(() => Execute(Services + "TestCaseDragDropService", "AddSuccessorTestCase", new IPackage()));
            // Contains rather than Equal, because this message carries more text around the type
            // name.
            Assert.Contains("TestCase", successor.Message);
        }

        [Fact]
        public void TestCaseIdentifiersAreRenewedAfterUpdatesAndAfterNewElementsOnlyInAVariantInAProject()
        {
            // No database is needed; the decision reads only the import configuration.
            var service = new PostImportTestCaseUpdaterService();
            var configuration = new ImportConfiguration(false) { ImportType = ImportType.UpdateOverwrite };
            // The context holds the same configuration object, so changing its properties below
            // changes what each later call sees.
            var context = new ImportContext { Configuration = configuration };

            // An update-overwrite with the merge context left at its default allows the renewal.
            Assert.True(service.CanExecutePostSystemMergeOperation(null, context));
            configuration.MergeContext = VariantMergeContext.AddToBaseline;
            // The same update into a baseline does not.
            Assert.False(service.CanExecutePostSystemMergeOperation(null, context));

            configuration.MergeContext = VariantMergeContext.Project;
            configuration.ImportType = ImportType.AddNewElements;
            // Adding new elements in a project merge is refused unless the target is a variant in
            // that project.
            Assert.False(service.CanExecutePostSystemMergeOperation(null, context));
            configuration.IsVariantInProject = true;
            Assert.True(service.CanExecutePostSystemMergeOperation(null, context));

            configuration.ImportType = ImportType.Import;
            // A plain import is refused even for a variant in a project.
            Assert.False(service.CanExecutePostSystemMergeOperation(null, context));
        }
    }

    /// <summary>
    /// Test case order on a test case diagram, as 137's diagram extension keeps it.
    /// </summary>
    public class TestCaseDiagramOrderTests : IClassFixture<PostgreSqlDatabase>
    {
        [DatabaseFact]
        public void ASuccessorMovedUpStaysAfterItsOtherPredecessor()
        {
            // Creates the stereotype definitions that the global stereotype lookups need.
            ProductDataGenerator.GenerateStereotypeDefinitions();

            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                // Local helper that saves a test case with the given diagram position.
                TestCase Case(string name, long position)
                {
                    var testCase = new TestCase(session) { Name = name, StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(TestCase)), Position = position };
                    session.Save(testCase);
                    return testCase;
                }
                // Saves a control flow whose parent and successor are both the successor case,
                // linking it to the given predecessor.
                void Flow(TestCase predecessor, TestCase successor) => session.Save(new TestCaseControlFlow(session) { Name = string.Empty, StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(TestCaseControlFlow)), ParentSuccessorTestCase = successor, SuccessorTestCase = successor, PredecessorTestCase = predecessor });
                // Search lost its predecessor and moved up to 0; Order also follows Setup at 4.
                var search = Case("Search", 0);
                var setup = Case("Setup", 4);
                var order = Case("Order", 6);
                Flow(search, order);
                Flow(setup, order);

                // Recalculates from Search's successors, passing Search's position 0.
                new TestCaseDiagramExtensionService().CalculateTestCaseOrderForSuccessorTestCases(session, search.SuccessorTestCases.ToList(), 0);

                // Worked case: Order sits at 6 and its predecessors are at 0 and 4. It is expected
                // at 5, one past Setup, and not just after Search.
                Assert.Equal(5, order.Position);
                // Rolled back, so the cases and flows are never stored.
                session.Rollback();
            }
        }
    }

    /// <summary>
    /// Rows of 225's test case dialog, written through the view-data factory as the client's
    /// insert reaches it.
    /// </summary>
    public class TestCaseDialogRowTests : IClassFixture<PostgreSqlDatabase>
    {
        [DatabaseFact]
        public void ASuccessorRowAddedInTheDialogStaysWithTheTestCaseItWasAddedTo()
        {
            ProductDataGenerator.GenerateStereotypeDefinitions();

            EntityId testCaseId;
            EntityId successorId;
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var testCase = new TestCase(session) { Name = "Login", StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(TestCase)) };
                var successor = new TestCase(session) { Name = "Logout", StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(TestCase)) };
                session.Save(testCase);
                session.Save(successor);
                session.Commit();
                testCaseId = EntityService.GetEntityId(session, testCase);
                successorId = EntityService.GetEntityId(session, successor);
            }

            EntityId flowId;
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                // The factory returns the id of the control flow it created for the row.
                flowId = ViewDataServiceFactory.InsertViewData(session, new TestCaseDialogSuccessorTestCasesViewData { OwnerEntityId = testCaseId, SuccessorTestCaseId = successorId, ClientElementId = successorId });
                session.Commit();
            }

            using (var session = new RiaSession(new SessionInfo()))
            {
                var flow = session.QueryEntity<TestCaseControlFlow>(flowId);
                Assert.NotNull(flow.ParentSuccessorTestCase);
                // Versions are ignored because saving the flow may change the test case's version.
                Assert.True(EntityService.GetEntityId(session, flow.ParentSuccessorTestCase).EqualsIgnoreVersion(testCaseId));
            }
        }

        [DatabaseFact]
        public void AStepFlaggedDeletedInTheDialogIsDeletedOnSaveNotStoredAgain()
        {
            ProductDataGenerator.GenerateStereotypeDefinitions();

            EntityId userId, testCaseId, stepId;
            using (var session = new RiaSession(new SessionInfo()))
            {
                session.BeginTransaction();
                var user = new DatabaseUser { Name = string.Empty, Login = "tester" };
                session.Save(user);
                userId = EntityService.GetEntityId(session, user);
                // The dialog's view type, which the component's view definitions register.
                session.Save(new ViewType { Name = "TestCaseDialog", FullyQualifiedName = typeof(TestCaseDialogData).FullName, ViewUuid = Guid.NewGuid() });
                var testCase = new TestCase(session) { Name = "Login", StereoType = IStereoTypeExtension.GetGlobalStereoTypeByType(session, typeof(TestCase)) };
                session.Save(testCase);
                testCaseId = EntityService.GetEntityId(session, testCase);
                // The step is inserted as a dialog row owned by the test case, in the same
                // transaction.
                stepId = ViewDataServiceFactory.InsertViewData(session, new TestCaseDialogTestCaseStepViewData { OwnerEntityId = testCaseId, Name = "Enter password" });
                session.Commit();
            }

            // This session carries the user's id, so the dialog update runs as that user.
            using (var session = new RiaSession(new ObjectifSessionInfo { DatabaseUserEntityId = userId }))
            {
                session.BeginTransaction();
                // The step's row as the dialog shows it, sent back flagged deleted.
                var step = ViewDataServiceFactory.QueryViewData<TestCaseDialogTestCaseStepViewData>(session, session.QueryEntity<TestCaseStep>(stepId));
                step.IsDeleted = true;
                // The dialog data names the test case by its id and sends only the flagged step.
                ViewDataServiceFactory.UpdateViewData(session, new TestCaseDialogData
                {
                    EntityId = testCaseId,
                    Name = "Login",
                    DialogSettings = new DialogSettingsViewData(),
                    TestCaseSteps = new ViewDataCollection<TestCaseDialogTestCaseStepViewData>(new List<TestCaseDialogTestCaseStepViewData> { step })
                });
                session.Commit();
            }

            using (var session = new RiaSession(new SessionInfo()))
            {
                // Both the test case's step list and a direct lookup show that the step no longer
                // exists.
                Assert.Empty(session.QueryEntity<TestCase>(testCaseId).TestCaseSteps);
                // Querying a deleted entity by id yields null.
                Assert.Null(session.QueryEntity<TestCaseStep>(stepId));
            }
        }
    }
}
