    /*
     * Handles drag-and-drop and related commands for test cases. It links test cases to file
     * products, requirements, use cases and project users, derives new test cases from
     * requirements, and chains test cases in predecessor/successor order. ExecuteCommand maps an
     * operation id to one handler. Each linking handler casts the drop target, loads each dropped
     * entity by its view data EntityId, skips links that already exist, asserts access, then
     * builds a relationship with the global stereotype for its type and saves it through the
     * session. The ordering handlers save a control flow and then raise Position values along the
     * successor chain, so that each successor sits after its predecessor.
     */
    #region Usings

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineInterpreterServer;
    using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;

    #endregion // Usings

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices
{
    /// <summary>
    /// Drag & Drop service for test cases package (Testfälle)
    /// </summary>
    public class TestCaseDragDropService: IModelService
    {
        #region Public methods

        /// <summary>
        /// Drop of file products on test case (Dateiprodukte auf Testfall droppen)
        /// </summary>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="contextEntity">
        /// The selected test case (target).
        /// </param>
        /// <param name="inputViewDatas">
        /// The dropped file products (source).
        /// </param>
        /// <param name="filter">
        /// The filter, unused.
        /// </param>
        /// <returns>
        /// The created view data.
        /// </returns>
        public ViewData DropFileProductsOnTestCase(
            RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            // The cast throws InvalidCastException unless the drop target is a TestCase. The
            // stereotype and the test case's element context are resolved once here and reused for
            // every dropped file product.
            var testCase = (TestCase)contextEntity;
            var stereotype = SessionExtension.GetGlobalStereoTypeByType(session, typeof(TestCaseAttachRship));
            var contextElement = testCase.Instance.GetElementContext(session);
            
            foreach (var inputViewData in inputViewDatas)
            {
                // The duplicate test compares the string form of each attached file product's Id
                // with the view data's Id, not with its EntityId. A file product that is already
                // attached is skipped before it is queried or checked for access.
                if (testCase.TestCaseAttachRships.Any(attachRship => attachRship.FileProduct.Id.ToString() == inputViewData.Id))
                {
                    continue;
                }
                
                // Access is checked per item and only after the duplicate test. If every dropped
                // file product is already attached, none of the three asserts below runs. The
                // asserts check create access for the relationship stereotype in the test case's
                // context, write access on the test case and read access on the file product, and
                // they run before the relationship for this item is constructed.
                var fileProduct = EntityService.QueryEntity<FileProduct>(session, inputViewData.EntityId);

                // Check needed Priviliges
                // -----------------------
                contextElement.AssertStereoTypeHasCreateAccessKind(session, stereotype);
                testCase.Instance.AssertWriteAccessKind(session);
                fileProduct.AssertReadAccessKind(session);
                
                // The new relationship is owned by the test case and joins it to the file product.
                // It gets an empty name and the global attach stereotype before it is handed to
                // the session.
                var testcaseAttachRship = new TestCaseAttachRship(session);
                testcaseAttachRship.SetOwnerWrapper(testCase);
                testcaseAttachRship.TestCase = testCase;
                testcaseAttachRship.FileProduct = fileProduct;
                testcaseAttachRship.Name = string.Empty;
                testcaseAttachRship.StereoType = stereotype;
                // An auto revision of the test case is registered on transaction commit once for
                // each relationship created. Skipped duplicates register nothing.
                session.SaveOrUpdate(testcaseAttachRship);

                // Set attribute auto revision for test case and attachRship
                // ---------------------------------------------------------
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, testCase);
            }

            // The return value is always null, whatever was created; ExecuteCommand passes it
            // straight back to its caller.
            return null;
        }

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="operationId">The operation identifier.</param>
        /// <param name="session">The session.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="inputViewDatas">The input view datas.</param>
        /// <param name="filter">The filter.</param>
        /// <returns>
        /// The created view data.
        /// </returns>
        /// <exception cref="System.Exception">Unknown operation id:  + operationId</exception>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Dispatch uses exact, case-sensitive string comparison on operationId. Every handler
            // receives the same four arguments, and its return value (null for most handlers) is
            // returned unchanged.
            ViewData viewData = null;
            if (operationId == "DropFileProductsOnTestCase")
            {
                viewData = DropFileProductsOnTestCase(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DropRequirementsOnTestCase")
            {
                viewData = DropRequirementsOnTestCase(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DropTestCasesOnRequirement")
            {
                viewData = DropTestCasesOnRequirement(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DropUseCasesOnTestCase")
            {
                viewData = DropUseCasesOnTestCase(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DropTestCasesOnUseCase")
            {
                viewData = DropTestCasesOnUseCase(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DropTestCasesOnProjectUser")
            {
                viewData = DropTestCasesOnProjectUser(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "DropTestsOnProjectUser")
            {
                viewData = DropTestsOnProjectUser(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "CreateMultipleDerivedTestCases")
            {
                viewData = CreateMultipleDerivedTestCases(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "AddSuccessorTestCase")
            {
                viewData = AddSuccessorTestCase(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "AddPredecessorTestCase")
            {
                viewData = AddPredecessorTestCase(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                // Any id not matched above, including null, ends in a plain Exception whose
                // message carries the id; no handler runs.
                throw new Exception(string.Format("Unknown operation id: {0}", operationId));
            }
            return viewData;
        }

        /// <summary>
        /// Drop of requirements on test case (Anforderungen auf Testfall droppen)
        /// </summary>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="contextEntity">
        /// The test case to drop requirements in (target).
        /// </param>
        /// <param name="inputViewDatas">
        /// The requirements to drop (source).
        /// </param>
        /// <param name="filter">
        /// The filter.
        /// </param>
        /// <returns>
        /// The created view data.
        /// </returns>
        // ReSharper disable once UnusedParameter.Global
        public ViewData DropRequirementsOnTestCase(
            RiaSession session,
             object contextEntity,
             IEnumerable<ViewData> inputViewDatas,
             IEnumerable<Filter> filter)
        {
            // Get the stereotypes
            // -------------------------
            var stereotype = SessionExtension.GetGlobalStereoTypeByType(session, typeof(TestCaseVerifyReqRshp));
            
            // Prepare and check rights
            // ------------------------
            var testCase = (TestCase)contextEntity;
            // Unlike the file product drop, write access on the test case and create access for
            // the verify stereotype in its context are asserted once, before the loop. They
            // therefore run even when no requirements are dropped or all are duplicates.
            testCase.Instance.AssertWriteAccessKind(session);
            testCase.Instance.GetElementContext(session).AssertStereoTypeHasCreateAccessKind(session, stereotype);

            // Iterate over all inputViewData and create by every vd one derive rship
            // ----------------------------------------------------------------------
            foreach (var inputViewData in inputViewDatas)
            {
                // Check, if rship already exists
                // ------------------------------
                if (testCase.TestCaseVerifyReqRshps.Any(verifyRship => verifyRship.TargetRequirement.CastToIElement().Id.ToString() == inputViewData.Id))
                {
                    // The duplicate test matches the string form of each existing target
                    // requirement's element Id against the view data's Id. A requirement already
                    // verified by this test case is skipped without being queried.
                    continue;
                }

                // Query requirement
                // -----------------
                var requirement = (IDomainEntityWrapper)EntityService.QueryEntity(session, inputViewData.EntityId);

                // Check right
                // -----------
                var requirementElement = requirement.GetInstance() as IElement;
                // The requirement is loaded as a generic domain entity wrapper, and its instance
                // is cast with 'as' to IElement so that read access can be asserted on it before
                // the relationship is built.
                requirementElement.AssertReadAccessKind(session);

                // Create new rship
                // ----------------
                var testcaseVerifyReqRship = new TestCaseVerifyReqRshp(session);
                // The relationship is owned by the test case, points from the test case as source
                // to the requirement as target, and is saved with an empty name and the verify
                // stereotype.
                testcaseVerifyReqRship.SetOwnerWrapper(testCase);
                testcaseVerifyReqRship.SourceTestCase = testCase;
                testcaseVerifyReqRship.TargetRequirement = requirement;
                testcaseVerifyReqRship.Name = string.Empty;
                testcaseVerifyReqRship.StereoType = stereotype;
                session.SaveOrUpdate(testcaseVerifyReqRship);

                // Set attribute auto revision for test case
                // -----------------------------------------
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, testCase);
            }

            // Always returns null.
            return null;
        }

        /// <summary>
        /// Drop of testcases on a requirement.
        /// Creates for every test case on a requirement.
        /// </summary>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="contextEntity">
        /// The requirement (target)
        /// </param>
        /// <param name="inputViewDatas">
        /// The test cases to drop on requirement (source).
        /// </param>
        /// <param name="filter">
        /// The selektions filter
        /// </param>
        /// <returns>
        /// The created view data.
        /// </returns>
        // ReSharper disable once UnusedParameter.Global
        public ViewData DropTestCasesOnRequirement(
            RiaSession session,
             object contextEntity,
             IEnumerable<ViewData> inputViewDatas,
             IEnumerable<Filter> filter)
        {            
            // Get the stereotypes
            // -------------------------
            var stereotype = SessionExtension.GetGlobalStereoTypeByType(session, typeof(TestCaseVerifyReqRshp));
            
            // Prepare
            // -------
            var requirement = (IDomainEntityWrapper)contextEntity;
            // The requirement's element is used twice: once for the read-access assert below, and
            // then in every iteration to compare Ids (as numbers, not strings) in the duplicate
            // test.
            var reqElement = requirement.CastToIElement();

            // Check right
            // -----------
            reqElement.AssertReadAccessKind(session);

            // Caches the last element context whose create access was asserted, so that the assert
            // is not repeated for every test case under the same context.
            IElement testCaseContextElement = null;

            // Iterate over all inputViewData and create by every vd one derive rship
            // ----------------------------------------------------------------------
            foreach (var inputViewData in inputViewDatas)
            {
                // Each dropped entity is cast directly to TestCase, so a dropped entity of any
                // other type throws InvalidCastException.
                var testCase = (TestCase)EntityService.QueryEntity(session, inputViewData.EntityId);

                // Check, if rship already exists
                // ------------------------------
                if (testCase.TestCaseVerifyReqRshps.Any(verifyRship => verifyRship.TargetRequirement.CastToIElement().Id == reqElement.Id))
                {
                    // Skips a test case that already verifies this requirement. Write access is
                    // not checked for skipped test cases.
                    continue;
                }

                // Check rights
                // ------------
                testCase.Instance.AssertWriteAccessKind(session);

                // The context is re-fetched and re-asserted only when none is cached yet, or when
                // the test case's HierarchicalOwnerId does not start with the cached context's
                // HierarchicalOwnerId. For example, with a cached id "1.4", a test case under
                // "1.4.9" reuses the cache, while one under "2.1" triggers a new lookup and
                // assert.
                if (testCaseContextElement == null || !testCase.Instance.HierarchicalOwnerId.StartsWith(testCaseContextElement.HierarchicalOwnerId))
                {
                    testCaseContextElement = testCase.Instance.GetElementContext(session);
                    testCaseContextElement.AssertStereoTypeHasCreateAccessKind(session, stereotype);
                }

                // Create new rship
                // ----------------
                var testcaseVerifyReqRship = new TestCaseVerifyReqRshp(session);
                // The relationship is owned by the dropped test case, not by the requirement, so
                // each link lives under its own test case.
                testcaseVerifyReqRship.SetOwnerWrapper(testCase);
                testcaseVerifyReqRship.SourceTestCase = testCase;
                testcaseVerifyReqRship.TargetRequirement = requirement;
                testcaseVerifyReqRship.Name = string.Empty;
                testcaseVerifyReqRship.StereoType = stereotype;
                session.SaveOrUpdate(testcaseVerifyReqRship);

                // Set attribute auto revision for test case
                // -----------------------------------------
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, testCase);
            }

            // Always returns null.
            return null;
        }

        /// <summary>
        /// Drop of use cases on test case (Use Cases auf Testfall droppen)
        /// </summary>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="contextEntity">
        /// The test case to drop use cases in (target).
        /// </param>
        /// <param name="inputViewDatas">
        /// The use cases to drop (source).
        /// </param>
        /// <param name="filter">
        /// The filter
        /// </param>
        /// <returns>
        /// The created view data.
        /// </returns>
        // ReSharper disable once UnusedParameter.Global
        public ViewData DropUseCasesOnTestCase(
            RiaSession session,
             object contextEntity,
             IEnumerable<ViewData> inputViewDatas,
             IEnumerable<Filter> filter)
        {
            // Get the stereotypes
            // -------------------------
            var stereotype = SessionExtension.GetGlobalStereoTypeByType(session, typeof(TestCaseVerifyUseCaseRshp));
            
            // Prepare and check rights
            // ------------------------
            var testCase = (TestCase)contextEntity;
            // Rights are checked once for the target test case before the loop: write access on it
            // and create access for the use-case verify stereotype in its context.
            testCase.Instance.AssertWriteAccessKind(session);
            testCase.Instance.GetElementContext(session).AssertStereoTypeHasCreateAccessKind(session, stereotype);

            // Iterate over all inputViewData and create by every vd one derive rship
            // ----------------------------------------------------------------------
            foreach (var inputViewData in inputViewDatas)
            {
                // Check, if rship already exists
                // ------------------------------
                if (testCase.TestCaseVerifyUseCaseRshps.Any(verifyRship => verifyRship.TargetUseCase.CastToIElement().Id.ToString() == inputViewData.Id))
                {
                    // A use case already linked is matched by the string form of its element Id
                    // against the view data's Id and skipped. The else branch holds all creation
                    // work for a new link.
                    continue;
                }
                else
                {
                    // Query target use case
                    // ---------------------
                    var usecase = (IUseCase) EntityService.QueryEntity(session, inputViewData.EntityId);

                    // Check right
                    // -----------
                    usecase.AssertReadAccessKind(session);

                    // Create new rship
                    // ----------------
                    var testcaseVerifyUsecaseRshp = new TestCaseVerifyUseCaseRshp(session);
                    // The new link is owned by the test case, with the test case as source and the
                    // dropped use case as target, and is saved with an empty name and the
                    // stereotype.
                    testcaseVerifyUsecaseRshp.SetOwnerWrapper(testCase);
                    testcaseVerifyUsecaseRshp.SourceTestCase = testCase;
                    testcaseVerifyUsecaseRshp.TargetUseCase = usecase;
                    testcaseVerifyUsecaseRshp.Name = string.Empty;
                    testcaseVerifyUsecaseRshp.StereoType = stereotype;
                    session.SaveOrUpdate(testcaseVerifyUsecaseRshp);

                    // Set attribute auto revision for test case
                    // -----------------------------------------
                    CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, testCase);
                }
            }
            // Always returns null.
            return null;
        }

        /// <summary>
        /// Drop of testcases on a USE CASE.
        /// Creates for every test case on a usecase.
        /// </summary>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="contextEntity">
        /// The USE CASE (target)
        /// </param>
        /// <param name="inputViewDatas">
        /// The test cases to drop on usecase (source).
        /// </param>
        /// <param name="filter">
        /// The selektions filter
        /// </param>
        /// <returns>
        /// The created view data.
        /// </returns>
        // ReSharper disable once UnusedParameter.Global
        public ViewData DropTestCasesOnUseCase(
            RiaSession session,
             object contextEntity,
             IEnumerable<ViewData> inputViewDatas,
             IEnumerable<Filter> filter)
        {
            // Get the stereotypes
            // -------------------------
            var stereotype = SessionExtension.GetGlobalStereoTypeByType(session, typeof(TestCaseVerifyUseCaseRshp));

            // Prepare
            // -------
            var targetUseCase = (IUseCase)contextEntity;

            // Check right
            // -----------
            targetUseCase.AssertReadAccessKind(session);

            // The same cache of the last asserted context as in the requirement drop. A
            // create-access assert is only repeated when a test case lies outside the cached
            // context's HierarchicalOwnerId prefix.
            IElement testCaseContextElement = null;

            // Iterate over all inputViewData and create by every vd one derive rship
            // ----------------------------------------------------------------------
            foreach (var inputViewData in inputViewDatas)
            {
                // Each dropped entity is cast straight to TestCase; other types throw
                // InvalidCastException.
                var testCase = (TestCase)EntityService.QueryEntity(session, inputViewData.EntityId);

                // Check, if rship already exists
                // ------------------------------
                if (testCase.TestCaseVerifyUseCaseRshps.Any(verifyRship => verifyRship.TargetUseCase.CastToIElement().Id == targetUseCase.CastToIElement().Id))
                {
                    // Duplicates are detected by comparing element Ids of each existing target use
                    // case with the drop target's element Id. The target's element is cast again
                    // on every comparison.
                    continue;
                }

                // Check rights
                // ------------
                testCase.Instance.AssertWriteAccessKind(session);

                // Re-asserts create access only when the test case's HierarchicalOwnerId does not
                // start with the cached context's id. For example, "3.2" cached and a test case at
                // "3.2.7" skips the check.
                if (testCaseContextElement == null || !testCase.Instance.HierarchicalOwnerId.StartsWith(testCaseContextElement.HierarchicalOwnerId))
                {
                    testCaseContextElement = testCase.Instance.GetElementContext(session);
                    testCaseContextElement.AssertStereoTypeHasCreateAccessKind(session, stereotype);
                }

                // Create new rship
                // ----------------
                var testcaseVerifyUsecaseRshp = new TestCaseVerifyUseCaseRshp(session);
                // Each link is owned by its dropped test case and points to the single target use
                // case.
                testcaseVerifyUsecaseRshp.SetOwnerWrapper(testCase);
                testcaseVerifyUsecaseRshp.SourceTestCase = testCase;
                testcaseVerifyUsecaseRshp.TargetUseCase = targetUseCase;
                testcaseVerifyUsecaseRshp.Name = string.Empty;
                testcaseVerifyUsecaseRshp.StereoType = stereotype;
                session.SaveOrUpdate(testcaseVerifyUsecaseRshp);

                // Set attribute auto revision for test case
                // -----------------------------------------
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, testCase);
            }

            // Always returns null.
            return null;
        }

        /// <summary>
        /// Drop of testcases on a ProjectUser.
        /// Creates for every test case on a ProjectUser.
        /// </summary>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="contextEntity">
        /// The projectuser (target)
        /// </param>
        /// <param name="inputViewDatas">
        /// The test cases to drop on projectuser(source).
        /// </param>
        /// <param name="filter">
        /// The selektions filter
        /// </param>
        /// <returns>
        /// The created view data.
        /// </returns>
        // ReSharper disable once UnusedParameter.Global
        public ViewData DropTestCasesOnProjectUser(
            RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            // Get the stereotypes
            // -------------------------
            var stereotype = SessionExtension.GetGlobalStereoTypeByType(session, typeof(TestCaseAssociatedProjectUser));

            // Prepare
            // -------
            var targetProjectUser = (ProjectUser)contextEntity;

            // Caches the context whose create access was last asserted; the prefix rule below
            // decides when a new lookup is needed.
            IElement testCaseContextElement = null;

            // Iterate over all inputViewData and create by every vd one derive rship
            // ----------------------------------------------------------------------
            foreach (var inputViewData in inputViewDatas)
            {
                // The typed query loads the dropped entity as a TestCase.
                var testCase = EntityService.QueryEntity<TestCase>(session, inputViewData.EntityId);

                // Check, if rship already exists
                // ------------------------------
                if (testCase.AssociatedProjectUsers.Any(rship => rship.ProjectUser == targetProjectUser))
                {
                    // Skips a test case whose associated project users already include the target,
                    // compared with == on the ProjectUser. Write access is not checked for it.
                    continue;
                }

                // Check rights
                // ------------
                testCase.Instance.AssertWriteAccessKind(session);

                // The same HierarchicalOwnerId prefix test as the other multi-drop handlers. A
                // test case outside the cached context's subtree causes a fresh context lookup and
                // create-access assert.
                if (testCaseContextElement == null || !testCase.Instance.HierarchicalOwnerId.StartsWith(testCaseContextElement.HierarchicalOwnerId))
                {
                    testCaseContextElement = testCase.Instance.GetElementContext(session);
                    testCaseContextElement.AssertStereoTypeHasCreateAccessKind(session, stereotype);
                }

                // Create new rship
                // ----------------
                var associatedProjectUser = new TestCaseAssociatedProjectUser(session);
                // The association is owned by the test case and refers to the target project user.
                // It gets an empty name and the association stereotype.
                associatedProjectUser.SetOwnerWrapper(testCase);
                associatedProjectUser.TestCase = testCase;
                associatedProjectUser.ProjectUser = targetProjectUser;
                associatedProjectUser.Name = string.Empty;
                associatedProjectUser.StereoType = stereotype;
                session.SaveOrUpdate(associatedProjectUser);

                // Set attribute auto revision for test case
                // -----------------------------------------
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, testCase);
            }

            // Always returns null; no revision is registered per association other than the one
            // above.
            return null;
        }
        
         /// <summary>
        /// Drag and drop the test execution on project user
        /// </summary>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="contextEntity">
        /// The project user.
        /// </param>
        /// <param name="inputViewDatas">
        /// The test execution to drop on project user.
        /// </param>
        /// <param name="filter">
        /// The filter.
        /// </param>
        /// <returns>
        /// The created view data.
        /// </returns>
        // ReSharper disable once UnusedParameter.Global
        public ViewData DropTestsOnProjectUser(
            RiaSession session,
            object contextEntity,
            IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            // Get the stereotypes of different testprojectuser rship
            // -------------------------
            var associatedTestProjectUserStereoType =
                SessionExtension.GetGlobalStereoTypeByName(session, "AssociatedTestProjectUser");

            // The stereotype is resolved by name rather than by type. Create access for it is
            // asserted once, in the project user's element context, before any item is processed.
            var targetProjectUser = (ProjectUser)contextEntity;
            targetProjectUser.GetElementContext(session).AssertStereoTypeHasCreateAccessKind(session, associatedTestProjectUserStereoType);
            foreach (var inputViewData in inputViewDatas)
            {
                // Check, if rship already exists
                // ------------------------------
                var rship = EntityService.QueryEntity<ArtifactRelationship>(session, inputViewData.EntityId);
                // Each dropped entity is loaded as an ArtifactRelationship. A link is a duplicate
                // when one of its child relationships has the same stereotype Id and has the
                // target project user's Id as its server.
                if (rship.ArtifactRelationships.Any(arship => arship.StereoType.Id == associatedTestProjectUserStereoType.Id && arship.ArtifactRshipServer.Id == targetProjectUser.Id))
                {
                    continue;
                }

                // Create new rship
                // ----------------
                var newArtifactRelationship =
                new ArtifactRelationship
                {
                    StereoType = associatedTestProjectUserStereoType,
                    ArtifactRshipServer = targetProjectUser,
                    ArtifactRshipClient = rship,
                    ArtifactRshipParent = rship,
                    Name = string.Empty,
                };

                // The identifier is generated from the stereotype with the dropped relationship as
                // parent. It is set before the first save, so the saved entity already carries it.
                newArtifactRelationship.Identifier = IdentifierGeneration.GenerateIdentifier(
                    session,
                    associatedTestProjectUserStereoType,
                    rship,
                    true);

                // Unlike the other handlers, no auto revision is registered here; each new
                // relationship is only saved.
                var artifactRelationship = newArtifactRelationship;
                session.SaveOrUpdate(artifactRelationship);
            }

            return null;
        }
       /// <summary>
        /// Creates a derived test case in the target package for every dropped requirement
        /// </summary>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="contextEntity">
        /// The target package for test case creation
        /// </param>
        /// <param name="inputViewDatas">
        /// The target and stereotype selection, followed by the requirements to drop (source).
        /// </param>
        /// <param name="filter">
        /// The filter.
        /// </param>
        /// <returns>
        /// The created view data.
        /// </returns>
        // ReSharper disable once UnusedParameter.Global
        public ViewData CreateMultipleDerivedTestCases(
            RiaSession session,
             object contextEntity,
             IEnumerable<ViewData> inputViewDatas,
             IEnumerable<Filter> filter)
        {
            // Needs at least one dialog item and one further item. Count() enumerates
            // inputViewDatas here and again below.
            if (inputViewDatas.Count() < 2)
            {
                throw new ArgumentException("Expected at least 2 input view datas", "inputViewDatas");
            }

            // The first item must be the dialog data carrying the selected target. Otherwise, or
            // when no target id was selected, an ArgumentException is thrown before anything is
            // checked or created.
            var targetTypeAndStereotypeViewData = inputViewDatas.First() as SelectTargetAndStereoTypeDialogData;
            if (targetTypeAndStereotypeViewData == null || targetTypeAndStereotypeViewData.SelectedTargetId == null)
            {
                throw new ArgumentException("Expected SelectTarget as first item");
            }

            // The drop target must be a package; the 'as' cast yields null for any other type,
            // which is rejected here.
            var targetPackage = contextEntity as IPackage;
            if (targetPackage == null)
            {
                throw new ArgumentException("targetPackage is null", "contextEntity");
            }

            // The verify stereotype is always needed. The creation stereotype comes from the
            // dialog only when one was selected; otherwise it stays null and a default is chosen
            // per requirement below.
            var targetContextElement = targetPackage.GetElementContext();
            var stereotypeVerifyRship = SessionExtension.GetGlobalStereoTypeByType(session, typeof(TestCaseVerifyReqRshp));
            IStereoType createStereotype = null;
            if (targetTypeAndStereotypeViewData.SelectedStereoTypeId != null)
            {
                createStereotype = EntityService.QueryEntity<IStereoType>(session, targetTypeAndStereotypeViewData.SelectedStereoTypeId);
            }

            // The local flag is the inverse of the dialog's IsIgnoreRequirementDoubles. When the
            // dialog sets that property, requirements that already have a test case in the package
            // are processed again.
            var ignoreRequirementDoubles = true;
            if (targetTypeAndStereotypeViewData.IsIgnoreRequirementDoubles)
            {
                ignoreRequirementDoubles = false;
            }

            // Collects the instances of every test case created in this call. Its count drives the
            // result message and the duplicate-creation test below.
            var createdTestCases = new List<IElement>();

            // A lazy query over every item after the dialog data, keeping only entries whose
            // EntityId names the Requirement type. It is evaluated when the loop below runs.
            var requirementViewDatas =
                from rd in inputViewDatas.Skip(1)
                where rd.EntityId != null
                && rd.EntityId.EntityTypeId == typeof(Requirement).FullName
                select rd;

            // Ids of the test cases already in the target package are loaded once, and only when
            // duplicates are to be skipped; otherwise the list stays empty and unused.
            var existingTestCasesOnlist = ignoreRequirementDoubles ? targetPackage.GetChildTestCases(session).Select(r => r.Id).ToList() : new List<long>();
            // The total counts every item after the dialog data, including ones the query above
            // filters out. For example, 5 input items give a total of 4.
            var availableRequirementCounter = inputViewDatas.Count() - 1;
            
            // Write access on the package is asserted, then create access for the chosen
            // stereotype if any, then create access for the verify stereotype. All of this happens
            // before the first test case is created.
            targetPackage.AssertWriteAccessKind(session);

            if (createStereotype != null)
            {
                targetContextElement.AssertStereoTypeHasCreateAccessKind(session, createStereotype);
            }

            targetContextElement.AssertStereoTypeHasCreateAccessKind(session, stereotypeVerifyRship);

            // Each requirement is loaded by its EntityId. When duplicates are skipped, it is
            // passed over if any verify relationship already ties it to a test case in the
            // package.
            foreach (var requirementViewData in requirementViewDatas)
            {
                var requirement = EntityService.QueryEntity<Requirement>(session, requirementViewData.EntityId);
                if (ignoreRequirementDoubles)
                {
                    var hasTestCase = false;

                    // ReSharper disable once LoopCanBeConvertedToQuery
                    foreach (var idomainEntityWrapper in requirement.TestCaseVerifyReqRshps)
                    {
                        // Entries that are not TestCaseVerifyReqRshp are ignored. The loop keeps
                        // scanning after a match; one match is enough to skip the requirement.
                        var testCaseVerifyReqRshp = idomainEntityWrapper as TestCaseVerifyReqRshp;
                        if (testCaseVerifyReqRshp != null && existingTestCasesOnlist.Contains(testCaseVerifyReqRshp.SourceTestCase.Id))
                        {
                            hasTestCase = true;
                        }
                    }

                    if (hasTestCase)
                    {
                        continue;
                    }
                }

                // The default test case stereotype is resolved for every requirement when none was
                // chosen. Its create access is then asserted per test case, whereas a chosen
                // stereotype was checked once before the loop.
                var typeToCreate = createStereotype ?? SessionExtension.GetGlobalStereoTypeByType(session, typeof(TestCase));

                if (!createdTestCases.Contains(requirement.Instance))
                {
                    if (createStereotype == null)
                    {
                        targetContextElement.AssertStereoTypeHasCreateAccessKind(session, typeToCreate);
                    }

                    // The new test case sits in the target package. Its name starts from the
                    // requirement's name and is made unique among the package's child test cases.
                    var testCase = new TestCase(session)
                    {
                        ParentPackage = targetPackage,
                        StereoType = typeToCreate,
                        Name = GetNewTestCaseName(session, requirement.Name, targetPackage),
                    };

                    // The identifier comes from the stereotype and the new instance, and it is
                    // assigned before the first save.
                    testCase.Identifier = IdentifierGeneration.GenerateIdentifier(session, testCase.StereoType, testCase.Instance, true);
                    session.SaveOrUpdate(testCase);

                    // Registers the initial state's entry and transition actions to run later,
                    // when the session completes the operation, rather than running them now.
                    InitActionsForInitialState(session, testCase.Instance);

                    // The verify relationship has the new test case as parent and source and the
                    // requirement as target, so every derived test case verifies the requirement
                    // it came from.
                    var testCaseVerifyReqRshp = new TestCaseVerifyReqRshp(session)
                    {
                        Name = string.Empty,
                        StereoType = stereotypeVerifyRship,
                        ParentTestCase = testCase,
                        SourceTestCase = testCase,
                        TargetRequirement = requirement
                    };
                    session.SaveOrUpdate(testCaseVerifyReqRshp);
                    // Recording the instance both feeds the created count for the message and is
                    // what the containment test above checks against.
                    createdTestCases.Add(testCase.Instance);
                }
            }

            // When anything was created, a message reports the result. The format is
            // "_MESSAGE_|key|args" with the total, the created count and the difference.
            if (createdTestCases.Any())
            {
                // All items produced test cases. For example, a total of 4 with 4 created gives
                // the all-created message with argument 4.
                if (createdTestCases.Count() == availableRequirementCounter)
                {
                    return new OutputMessageViewData
                    {
                        MessageType = OutputMessageType.Info,
                        Message = string.Format("_MESSAGE_|{0}|{1}", "Requirement_To_TestCase_Added_For_DeriveRship_With_MultiDrop_All_Created", availableRequirementCounter)
                    };
                }

                // Exactly one item produced nothing. For example, a total of 4 with 3 created
                // gives the all-but-one message with 4, 3 and 1.
                if (availableRequirementCounter - createdTestCases.Count() == 1)
                {
                    return new OutputMessageViewData
                    {
                        MessageType = OutputMessageType.Info,
                        Message = string.Format("_MESSAGE_|{0}|{1}|{2}|{3}", "Requirement_To_TestCase_Added_For_DeriveRship_With_MultiDrop_All_But_One_Created", availableRequirementCounter, createdTestCases.Count(), availableRequirementCounter - createdTestCases.Count())
                    };
                }

                // Any other shortfall. For example, a total of 4 with 1 created gives the
                // X-created message with 4, 1 and 3.
                return new OutputMessageViewData
                {
                    MessageType = OutputMessageType.Info,
                    Message = string.Format("_MESSAGE_|{0}|{1}|{2}|{3}", "Requirement_To_TestCase_Added_For_DeriveRship_With_MultiDrop_X_Created", availableRequirementCounter, createdTestCases.Count(), availableRequirementCounter - createdTestCases.Count())
                };
            }

            // Nothing was created, because every requirement was skipped or there were none. The
            // message then carries only the total.
            if (createdTestCases.Count() == 0)
            {
                return new OutputMessageViewData
                {
                    MessageType = OutputMessageType.Info,
                    Message = string.Format("_MESSAGE_|{0}|{1}", "Requirement_To_TestCase_Added_For_DeriveRship_With_MultiDrop_None_Created", availableRequirementCounter)
                };
            }

            // Save target
            // -----------
            session.SaveOrUpdate(targetPackage);

            return null;
        }

        /// <summary>
        /// The names of the package's child test cases are read fresh on each call. A name created
        /// earlier in the same drop counts only if the package query returns it.
        /// </summary>
        private static string GetNewTestCaseName(RiaSession session, string sourceName, IPackage targetPackage)
        {
            var existingNames = targetPackage.GetChildTestCases(session).Select(req => req.Name).ToList();

            var result = GetUniqueName(existingNames, sourceName);

            return result;
        }
        
        /// <summary>
        /// Returns the candidate unchanged when it is free. Otherwise it appends " (n)" with the
        /// smallest n from 1 upward that is not taken. For example, with "Login" and "Login (1)"
        /// taken, the result is "Login (2)".
        /// </summary>
        private static string GetUniqueName(IList<string> existingNames, string newNameCandidate)
        {
            var testVal = newNameCandidate;

            if (!existingNames.Contains(testVal))
            {
                return testVal;
            }

            // The suffix is always appended to the original candidate, so a name already ending in
            // " (1)" becomes "X (1) (1)" rather than having its number raised.
            var counter = 1L;
            testVal = string.Format("{0} ({1})", newNameCandidate, counter);
            while (existingNames.Contains(testVal))
            {
                counter++;
                testVal = string.Format("{0} ({1})", newNameCandidate, counter);
            }

            return testVal;
        }

        /// <summary>
        /// Captures the session and element in a handler on BeforeOperationCompletedEvent. Each
        /// call adds one more subscription, and entry-state actions run before transition actions
        /// when the event fires.
        /// </summary>
        private static void InitActionsForInitialState(RiaSession session, IElement contextElement)
        {
            session.BeforeOperationCompletedEvent += delegate
            {
                ActionHandler.ExecuteActions(session, contextElement, null, InvokeType.EntryStateAction);
                ActionHandler.ExecuteActions(session, contextElement, null, InvokeType.TransitionAction);
            };
        }

        /// <summary>
        /// Adds the successor test case.
        /// Add as successor of the selected test case.
        /// </summary>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="contextEntity">
        /// The selected test case.
        /// </param>
        /// <param name="inputViewDatas">
        /// The dropped test cases.
        /// </param>
        /// <param name="filter">
        /// The filter.
        /// </param>
        /// <returns>
        ///  Model update information 
        ///  or <c>null</c>
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// </exception>
        public ViewData AddSuccessorTestCase(
           RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas,
           IEnumerable<Filter> filter)
        {
            // Result stays null; the handler reports nothing back through the view data.
            ViewData result = null;
            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }

            // The drop target must be a TestCase. A null target and a target of the wrong type
            // raise different argument exceptions.
            var contextTestCase = contextEntity as TestCase;
            if (contextTestCase == null)
            {
                throw new ArgumentException("contextEntity must be of type TestCase");
            }

            contextTestCase.CastToIElement();

            foreach (var inputViewData in inputViewDatas)
            {
                // Each dropped entity must load as a TestCase. A wrong type throws, and
                // relationships saved for earlier items in the loop are not undone here.
                var sourceTestCase = EntityService.QueryEntity(session, inputViewData.EntityId) as TestCase;
                if (sourceTestCase == null)
                {
                    throw new ArgumentException("sourceEntity must be of type TestCase");
                }
                // Passes the dropped test case as successor and the target as predecessor, so the
                // dropped one comes after the selected one.
                CreatTestCaseControlFlow(session, sourceTestCase, contextTestCase);
                // Moves the dropped test case after the target, then pushes its own successors
                // further along as needed.
                StartCalculatePositionForSuccessorTestCase(session, sourceTestCase, contextTestCase);
            }
            return result;
        }

        /// <summary>
        /// Starts the process of calculating and setting the Position of all successors
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="contextTestCase">The selected test case.</param>
        /// <param name="predecessorTestCase">The predecessor of the selected testcase</param>
        public void StartCalculatePositionForSuccessorTestCase(RiaSession session, TestCase contextTestCase, TestCase predecessorTestCase)
        {
            // Position is only ever raised, to predecessor plus one. For example, if this test
            // case is at 2 and the predecessor at 5, it moves to 6; if it is at 8, it stays there.
            var oldPosition = contextTestCase.Position;
            if (contextTestCase.Position <= predecessorTestCase.Position)
            {
                contextTestCase.Position = predecessorTestCase.Position + 1;
            }
            // If the position did not change, nothing is saved and the successors are not visited,
            // because their order relative to this test case cannot have been broken.
            if (oldPosition == contextTestCase.Position) return;
            session.SaveOrUpdate(contextTestCase);
            // Starts the level-by-level pass with the new position as the base; each level of
            // successors must then sit at least one step further along.
            if (contextTestCase.SuccessorTestCases.Count != 0)
            {
                CalculatePositionForSuccessorTestCase(session, contextTestCase.SuccessorTestCases.ToList(), (int)contextTestCase.Position);
            }
        }

        /// <summary>
        /// Calculates the position for successor test case.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="successorTestCaseControlFlows">The successor test case control flows.</param>
        /// <param name="counter">The counter.</param>
        public void CalculatePositionForSuccessorTestCase(RiaSession session, List<TestCaseControlFlow> successorTestCaseControlFlows, int counter)
        {
            // Each recursion handles one level of successors. Every successor here must reach at
            // least the incremented counter. For example, base 6 gives level one at least 7 and
            // level two at least 8.
            counter++;
            var newRelationShips = new List<TestCaseControlFlow>();
            foreach (var testCaseControlFlow in successorTestCaseControlFlows)
            {
                var successorEntityID = EntityService.GetEntityId(session, testCaseControlFlow.SuccessorTestCase);

                var successorTC = EntityService.QueryEntity<TestCase>(session, successorEntityID);

                // A successor already further along keeps its position. It is still saved, and its
                // own successors still join the next level.
                if (successorTC.Position < counter)
                {
                    successorTC.Position = counter;
                }
                session.SaveOrUpdate(successorTC);
                // Gathers the control flows leaving every successor on this level, so the next
                // level is built from all of them together.
                newRelationShips = newRelationShips.Concat(successorTC.SuccessorTestCases).ToList();
            }

            // Control flows reached through several successors are collapsed by Id, so each one is
            // visited once per level.
            var nextTestCaseControlFlows = newRelationShips.GroupBy(stc => stc.Id).Select(stcgroup => stcgroup.First()).ToList();

            // Recursion stops when a level has no outgoing control flows.
            if (nextTestCaseControlFlows.Count != 0)
            {
                CalculatePositionForSuccessorTestCase(session, nextTestCaseControlFlows, counter);
            }
        }

        /// <summary>
        /// Adds the predecessor test case.
        /// Add as predecessor of the selected test case.
        /// </summary>
        /// <param name="session">
        /// The session.
        /// </param>
        /// <param name="contextEntity">
        /// The selected test case.
        /// </param>
        /// <param name="inputViewDatas">
        /// The dropped test cases.
        /// </param>
        /// <param name="filter">
        /// The filter.
        /// </param>
        /// <returns>
        ///  Model update information 
        ///  or <c>null</c>
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// </exception>
        public ViewData AddPredecessorTestCase(
           RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas,
           IEnumerable<Filter> filter)
        {
            // Result stays null; nothing is returned to the caller.
            ViewData result = null;
            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }

            // The drop target must be a TestCase, or an argument exception is thrown.
            var targetTestCase = contextEntity as TestCase;
            if (targetTestCase == null)
            {
                throw new ArgumentException("contextEntity must be of type TestCase");
            }

            foreach (var inputViewData in inputViewDatas)
            {
                // Each dropped entity must load as a TestCase; the dropped one is held in
                // successorTestCase.
                var successorTestCase = EntityService.QueryEntity(session, inputViewData.EntityId) as TestCase;
                if (successorTestCase == null)
                {
                    throw new ArgumentException("sourceEntity must be of type TestCase");
                }
                // Passes the target as successor and the dropped test case as predecessor, so the
                // selected test case comes after each dropped one.
                CreatTestCaseControlFlow(session, targetTestCase, successorTestCase);
                // Moves the target after the dropped test case and then shifts the target's
                // successors along as needed.
                StartCalculatePositionForSuccessorTestCase(session, targetTestCase, successorTestCase);
            }
            return result;
        }


        /// <summary>
        /// Creats the test case control flow.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="successorTestCase">The successor test case.</param>
        /// <param name="predecessorTestCase">The predecessor test case.</param>
        /// <returns>
        /// The created TestCaseControlFlow
        /// </returns>
        private TestCaseControlFlow CreatTestCaseControlFlow(RiaSession session
            , TestCase successorTestCase, TestCase predecessorTestCase)
        {
            // Check needed rights
            // -------------------
            var stereotype = SessionExtension.GetGlobalStereoTypeByType(session, typeof(TestCaseControlFlow));
            // Asserts write access and stereotype create access on the successor side, and only
            // read access on the predecessor, before the control flow is created.
            successorTestCase.Instance.AssertWriteAccessKind(session);
            successorTestCase.Instance.GetElementContext(session).AssertStereoTypeHasCreateAccessKind(session, stereotype);
            predecessorTestCase.Instance.AssertReadAccessKind(session);

            // The new flow is filled in with its name, stereotype and ends before it is saved and
            // returned.
            var testCaseControlFlow = new TestCaseControlFlow(session);
            InitTestCaseControlFlow(session, testCaseControlFlow, successorTestCase, predecessorTestCase);
            session.SaveOrUpdate(testCaseControlFlow);
            return testCaseControlFlow;
        }

        /// <summary>
        /// Initializes the test case control flow.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="testCaseControlFlow">The test case control flow.</param>
        /// <param name="successorTestCase">The successor test case.</param>
        /// <param name="predecessorTestCase">The predecessor test case.</param>
        private void InitTestCaseControlFlow(RiaSession session, TestCaseControlFlow testCaseControlFlow, TestCase successorTestCase, TestCase predecessorTestCase)
        {
            // The stereotype is looked up again here by type, the same lookup the caller already
            // performed for its access check.
            testCaseControlFlow.Name = string.Empty;
            testCaseControlFlow.StereoType = SessionExtension.GetGlobalStereoTypeByType(session, typeof(TestCaseControlFlow));
            testCaseControlFlow.SuccessorTestCase = successorTestCase;
            // The successor test case is both an end of the flow and its parent, so the flow is
            // stored under the successor.
            testCaseControlFlow.ParentSuccessorTestCase = successorTestCase;
            testCaseControlFlow.PredecessorTestCase = predecessorTestCase;
        }

        #endregion
    }
}
