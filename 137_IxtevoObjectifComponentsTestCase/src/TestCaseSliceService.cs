/*
 * Handles commands that link test cases to requirement elements, called slices here, through
 * TestCaseVerifyReqRshp relationships, and that copy or move test cases. ExecuteCommand maps an
 * operation id to one public handler; all handlers share one signature, and most return null. The
 * two dialog handlers return a TestCaseDialogData preset with one relationship to the requirement,
 * built by QueryTestCaseForSliceAssignmentDialogData. The save variant first inserts the submitted
 * dialog and confirms that the link exists. MoveTestCase reparents elements through
 * SetParentForTestCase, which refuses ownership cycles, and it numbers moved elements after the
 * current highest position. Handlers assert read access on the requirement and write access on
 * each test case before saving.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.AccessScope;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
    using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>Service that manages TestCases associated with Slices.</summary>
    public class TestCaseSliceService : IModelService
    {
        /// <summary>Connects the TestCase with the Slice.</summary>
        /// <param name="session">The session.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="inputViewDatas">The input view datas.</param>
        /// <param name="filter">The filter.</param>
        /// <returns>null.</returns>
        /// <exception cref="ArgumentException">."inputViewDatas".</exception>
        public ViewData AssignRequirements(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // A null input is treated as a no-op rather than an error.
            if (inputViewDatas == null)
            {
                return null;
            }

            // The input is materialized once so it can be indexed and trimmed. The first entry
            // must be the requirement and the rest are candidate test cases, so fewer than two
            // entries leaves nothing to link.
            var inputs = inputViewDatas.ToList();
            if (inputs.Count < 2)
            {
                throw new ArgumentException("inputViewDatas");
            }

            // The requirement is resolved as a raw IDomainElement, so its kind is checked by
            // comparing SubtypeName with the Requirement wrapper's full type name.
            var requirementId = inputs[0].EntityId;
            var reqEntity = EntityService.QueryEntity<IDomainElement>(session, requirementId);
            if (reqEntity == null || reqEntity.SubtypeName != "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
            {
                throw new ArgumentException("inputViewDatas");
            }

            // The verify stereotype is looked up once and reused for every new relationship.
            var verifyStereotype = session.GetGlobalStereoTypeByType(typeof(TestCaseVerifyReqRshp));
            // Read access on the requirement is asserted before any link is created, so a denial
            // aborts the call with no changes made.
            CastEntityAsElement(reqEntity).AssertReadAccessKind(session);

            // Dropping the requirement entry leaves only the candidate test cases for the loop.
            inputs.RemoveAt(0);

            foreach (var viewData in inputs)
            {
                // Entries without an id are skipped silently.
                if (viewData.EntityId == null)
                {
                    continue;
                }

                var testCase = EntityService.QueryEntity(session, viewData.EntityId) as TestCase;

                // Skips entities that are not test cases and test cases already verifying this
                // requirement, so repeating the command adds no duplicates. For example, with
                // inputs [req, tc1, tc2] where tc1 is already linked, only tc2 gets a new
                // relationship.
                if (testCase == null || testCase.ChildTestCaseVerifyReqRshps.Any(rsh => rsh.Instance.ServerElement.Id == reqEntity.Id))
                {
                    continue;
                }

                // Write access is asserted only on test cases that will actually receive a
                // relationship.
                testCase.Instance.AssertWriteAccessKind(session);

                // The test case is both parent and source. The target is set on
                // Instance.ServerElement because reqEntity is a raw element, not a wrapper.
                var newRelationship = new TestCaseVerifyReqRshp(session) { ParentTestCase = testCase, SourceTestCase = testCase };
                newRelationship.Instance.ServerElement = reqEntity;
                newRelationship.Instance.Name = string.Empty;
                newRelationship.Instance.StereoType = verifyStereotype;
                session.Save(newRelationship);
            }

            return null;
        }

        /// <summary>Execute a TestCaseSliceService command. </summary>
        /// <param name="operationId">Identifier of specific command to operate on.</param>
        /// <param name="session">The RIA session.</param>
        /// <param name="contextEntity">The context entity for command.</param>
        /// <param name="inputViewDatas">The input arguments for command.</param>
        /// <param name="filter">The filters for command.</param>
        /// <returns>Returns a view data with the result of the command.</returns>
        /// <exception cref="T:System.Exception">If identifier is unknown.</exception>
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            ViewData result;

            // Operation ids are matched as exact, case-sensitive strings.
            switch (operationId)
            {
                case "AssignRequirements":
                    result = this.AssignRequirements(session, contextEntity, inputViewDatas, filter);
                    break;

                case "QueryTestCaseDialogForSliceAssignment":
                    result = this.QueryTestCaseDialogForSliceAssignment(session, contextEntity, inputViewDatas, filter);
                    break;

                case "SaveAndQueryTestCaseDialogForSliceAssignment":
                    result = this.SaveAndQueryTestCaseDialogForSliceAssignment(session, contextEntity, inputViewDatas, filter);
                    break;

                case "LinkTestCaseForSlice":
                    result = this.LinkTestCaseForSlice(session, contextEntity, inputViewDatas, filter);
                    break;

                case "CopyTestCase":
                    result = this.CopyTestCase(session, contextEntity, inputViewDatas, filter);
                    break;

                case "MoveTestCase":
                    result = this.MoveTestCase(session, contextEntity, inputViewDatas, filter);
                    break;

                default:
                    // An unrecognized id raises a plain Exception that carries the id.
                    throw new Exception($"Unknown operation id: {operationId}");
            }

            return result;
        }

        /// <summary>Queries a TestCaseDialogData object for assigning the opened dialog data's Slice to a TestCase.</summary>
        /// <param name="session">Session.</param>
        /// <param name="contextEntity">Context entity which opened the dialog.</param>
        /// <param name="inputViewDatas">Input view datas.</param>
        /// <param name="filter">Filters.</param>
        /// <returns>TestCaseDialogData as a ViewData.</returns>
        public ViewData QueryTestCaseDialogForSliceAssignment(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The context may be a wrapper or a raw element. A wrapper must be exactly the
            // Requirement wrapper type by full name, and it is then unwrapped to its
            // IDomainElement instance.
            var contextWrapper = contextEntity as AbstractDomainEntityWrapper;
            var requirement = contextEntity as IDomainElement;

            if (contextWrapper != null)
            {
                var type = contextWrapper.GetType();

                if (type.FullName != "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
                {
                    throw new ArgumentException(nameof(contextEntity));
                }

                requirement = contextWrapper.GetInstance() as IDomainElement;
            }

            // This is null when the context was neither a wrapper nor an IDomainElement, or when
            // the wrapper's instance is not an IDomainElement.
            if (requirement == null)
            {
                throw new ArgumentException(nameof(contextEntity));
            }

            // The requirement's owner must be a package, because the dialog data is initialized
            // under it.
            var owner = requirement.Owner as IPackage;
            if (owner == null)
            {
                throw new ArgumentException(nameof(contextEntity));
            }

            return this.QueryTestCaseForSliceAssignmentDialogData(session, requirement, owner);
        }

        /// <summary>Connects the TestCase with the Slice.</summary>
        /// <exception cref="ArgumentException">If slice for assignment is null.</exception>
        /// <exception cref="Exception">If the slice verification relationship was not created.</exception>
        /// <returns>null.</returns>
        public ViewData SaveAndQueryTestCaseDialogForSliceAssignment(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Only the first input is read. It must be a TestCaseDialogData that carries a
            // SliceId.
            var viewData = inputViewDatas.FirstOrDefault() as TestCaseDialogData;
            if (viewData == null || viewData.SliceId == null)
            {
                throw new ArgumentException(nameof(inputViewDatas));
            }

            // SliceId.Id is a string parsed as a long; a non-numeric value makes long.Parse throw
            // FormatException.
            var slice = session.Get<IDomainElement>(long.Parse(viewData.SliceId.Id));

            if (slice == null || slice.SubtypeName != "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
            {
                throw new ArgumentException(nameof(contextEntity));
            }

            // Save
            var testCaseId = ViewDataServiceFactory.InsertViewData(session, viewData);
            // The test case is reloaded by the id the insert returned, so its persisted
            // relationships can be inspected.
            var testCase = EntityService.QueryEntity<TestCase>(session, testCaseId);

            // Confirm
            var result = testCase.ChildTestCaseVerifyReqRshps.Any(rsh => rsh.Instance.ServerElement.Id == slice.Id);

            // Throws when none of the saved test case's verify relationships points at the slice;
            // the insert has already been issued by then.
            if (result == false)
            {
                throw new Exception("Slice verify relationship was not created");
            }

            var owner = slice.Owner as IPackage;
            if (owner == null)
            {
                throw new ArgumentException(nameof(contextEntity));
            }

            // Returns a fresh dialog preset for the same slice, built the same way as in
            // QueryTestCaseDialogForSliceAssignment.
            return this.QueryTestCaseForSliceAssignmentDialogData(session, slice, owner);
        }

        /// <summary>
        /// Links the test case.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="contextEntity">The context entity.</param>
        /// <param name="inputViewDatas">The input view datas.</param>
        /// <param name="filter">The filter.</param>
        public ViewData LinkTestCaseForSlice(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // The verify stereotype is looked up once for all test cases.
            var verifyStereotype = session.GetGlobalStereoTypeByType(typeof(TestCaseVerifyReqRshp));

            // A direct cast, so a context that is not an IDomainEntityWrapper throws
            // InvalidCastException before any access check.
            var reqWrapper = (IDomainEntityWrapper)contextEntity;
            reqWrapper.CastToIElement().AssertReadAccessKind(session);

            // Caches the element context of the last checked test case, so the stereotype
            // create-access check repeats only when a test case falls outside that context.
            IElement testCaseContext = null;

            foreach (var viewData in inputViewDatas)
            {
                // Any entry that is not a TestCaseViewData aborts the call. Relationships for
                // earlier entries have already been passed to SaveOrUpdate.
                if (!(viewData is TestCaseViewData))
                {
                    throw new ArgumentException("The given inputViewData contains a ViewData that isn't a TestCaseViewData", nameof(inputViewDatas));
                }

                var testCaseWrapper = EntityService.QueryEntity<TestCase>(session, viewData.EntityId);

                testCaseWrapper.Instance.AssertWriteAccessKind(session);

                // A test case whose HierarchicalOwnerId starts with the cached context's
                // HierarchicalOwnerId counts as inside that context and reuses its check;
                // otherwise its own context is fetched and checked.
                if (testCaseContext == null || !testCaseWrapper.Instance.HierarchicalOwnerId.StartsWith(testCaseContext.HierarchicalOwnerId))
                {
                    testCaseContext = testCaseWrapper.Instance.GetElementContext(session);
                    testCaseContext.AssertStereoTypeHasCreateAccessKind(session, verifyStereotype);
                }

                // No existing-link check is made here, unlike AssignRequirements, so every input
                // test case gets a new relationship.
                var newRelationShip = new TestCaseVerifyReqRshp(session);
                // The target is set through the wrapper property rather than through
                // Instance.ServerElement.
                newRelationShip.TargetRequirement = reqWrapper;
                newRelationShip.ParentTestCase = testCaseWrapper;
                newRelationShip.SourceTestCase = testCaseWrapper;
                newRelationShip.Name = string.Empty;
                newRelationShip.StereoType = verifyStereotype;

                session.SaveOrUpdate(newRelationShip);
            }

            return null;
        }

        /// <summary> Copies test cases from given source.</summary>
        /// <exception cref="ArgumentNullException"> if contextEntity is null.</exception>
        /// <exception cref="ArgumentException"> if entityToExport can not be found.</exception>
        public ViewData CopyTestCase(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (contextEntity == null)
            {
                throw new ArgumentNullException(nameof(contextEntity), "Parameter cannot be null.");
            }

            var entitiesFromClipboard = new List<IDomainDependency>();
            // Every id is resolved before anything is copied, so one unresolved entity aborts the
            // whole copy with nothing changed.
            foreach (var viewData in inputViewDatas)
            {
                var entityToExport = EntityService.QueryEntity<IDomainDependency>(session, viewData.EntityId);

                if (entityToExport == null)
                {
                    throw new ArgumentException("Entity to export not found.");
                }

                entitiesFromClipboard.Add(entityToExport);
            }

            // An empty input performs no copy and still returns null.
            if (entitiesFromClipboard.Count > 0)
            {
                // The callback points each copied verify relationship's ServerElement at the
                // requirement instance the copy service supplies; the existing relationship
                // argument is unused.
                DragDropService.CopyEntities(session, contextEntity, entitiesFromClipboard, null, true, (newVerifyRship, requirementInstance, existingVerifyRship) =>
                {
                    newVerifyRship.ServerElement = requirementInstance;
                });
            }

            return null;
        }

        /// <summary>
        /// Executes the move operation for TestCase.
        /// </summary>
        /// <param name="session">The RIA session.</param>
        /// <param name="contextEntity">Entity containing the new parent for the moved entities.</param>
        /// <param name="inputViewDatas">Contains a ViewData presentation of the entity.</param>
        /// <param name="filter">Not used.</param>
        /// <exception cref="ArgumentNullException">If the new Parent is null.</exception>
        /// <exception cref="ArgumentException">If the entityToMove is not found.</exception>
        public ViewData MoveTestCase(RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            if (contextEntity == null)
            {
                throw new ArgumentNullException(nameof(contextEntity));
            }

            // A null input throws ArgumentException with the message "movedViewData".
            if (inputViewDatas == null)
            {
                throw new ArgumentException("movedViewData");
            }

            // The new parent must be an element or an element wrapper; anything else throws from
            // CastEntityAsElement.
            var newParent = CastEntityAsElement(contextEntity);

            // Only owned elements that have a position count toward the maximum; if none have one,
            // numbering starts from 0.
            var orderedElements = newParent.OwnedElements.Where(e => e.ElementPosition != null);
            var orderedElementsExists = orderedElements.Any();
            // The maximum is computed once before the loop, so moved elements are appended in
            // input order. For example, existing positions 2, 5 and 9 give moved elements 10, 11
            // and so on.
            var position = orderedElementsExists ? orderedElements.Select(e => e.ElementPosition.Position).Max() : 0;

            foreach (var viewData in inputViewDatas)
            {
                // The query sits outside the try, so a deleted or non-element entity aborts the
                // loop, leaving earlier elements already moved.
                var element = QueryEntityAsElement(session, viewData.EntityId);

                // Failures while reparenting, such as a cycle or a failed cast, are swallowed.
                // That element stays where it was and consumes no position number.
                try
                {
                    SetParentForTestCase(session, newParent, element);

                    // Elements without a position keep none; only positioned elements take the
                    // next number.
                    if (element.ElementPosition != null)
                    {
                        position = ++position;
                        element.ElementPosition.Position = position;
                    }
                }
                catch
                {
                    // if we can't move the element anywhere, leave it be
                }
            }

            return null;
        }

        /// <summary> Casts the entity as element or element wrapper. </summary>
        /// <param name="entity"> entity to be cast. </param>
        /// <returns> cast element. </returns>
        private static IElement CastEntityAsElement(object entity)
        {
            IElement element;
            // A null entity, a failed cast and a cast that yields null all raise the same
            // Exception.
            if (entity == null || !entity.TryCastToIElement(out element) || element == null)
            {
                throw new Exception(string.Format("entity is not an IElement or an element wrapper."));
            }

            return element;
        }

        /// <summary> Query an IElement (or element wrapper) from database and cast it as element. </summary>
        /// <param name="session"> session. </param>
        /// <param name="id"> id of the entity to be queried. </param>
        /// <returns> queried element. </returns>
        private static IElement QueryEntityAsElement(RiaSession session, EntityId id)
        {
            // A missing entity raises QueryEntity's exception before any cast is attempted.
            return CastEntityAsElement(QueryEntity(session, id));
        }

        /// <summary> Query an entity by id, throws exception if entity null. </summary>
        /// <param name="session"> RIA session. </param>
        /// <param name="id"> Id of the entity to be queried. </param>
        /// <returns> The queried entity. </returns>
        private static object QueryEntity(RiaSession session, EntityId id)
        {
            var entity = EntityService.QueryEntity(session, id);
            if (entity == null)
            {
                // Throws instead of returning null so callers can use the result directly; the
                // message carries the id.
                throw new Exception(string.Format("_MESSAGE_|QueryEntity_EntityDeleted|{0}", id));
            }

            return entity;
        }

        /// <summary>
        /// Set parent for element.
        /// </summary>
        /// <param name="session">The RIA session.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="childEntity">The child entity.</param>
        /// <exception cref="ArgumentNullException">If neither parent or child can be null.</exception>
        /// <exception cref="Exception">If the parameters result in a cycle.</exception>
        private static void SetParentForTestCase(RiaSession session, IElement parentEntity, IElement childEntity)
        {
            if (parentEntity == null)
            {
                throw new ArgumentNullException("parentEntity");
            }

            if (childEntity == null)
            {
                throw new ArgumentNullException("childEntity");
            }

            // Walks the child and its descendants through OwnedElements looking for the new
            // parent. For example, moving A under its grandchild C finds C in A's subtree and is
            // refused.
            var hasCyclicalDependency = childEntity.WithChildren(c => c.OwnedElements).FirstOrDefault(p => p.Id.Equals(parentEntity.Id)) != null;
            // The parent link is ServerElement on IDependsRelationship, so a child that is not one
            // throws InvalidCastException, which MoveTestCase swallows.
            if (!hasCyclicalDependency)
            {
                ((IDependsRelationship)childEntity).ServerElement = parentEntity;
            }
            else
            {
                throw new Exception("SetParent not possible. (Constraint violated)");
            }

            // This is reached only when no cycle was found, because the cycle branch throws first.
            session.SaveOrUpdate(childEntity);
        }

        /// <summary>Queries a TestCaseDialogData object for assigning the opened dialog data's Slice to a TestCase.</summary>
        /// <param name="session">Session.</param>
        /// <param name="requirement">The Slice.</param>
        /// <param name="owner">Owner for the TestCaseDialogData.</param>
        /// <returns>TestCaseDialogData as a ViewData.</returns>
        private ViewData QueryTestCaseForSliceAssignmentDialogData(RiaSession session, IDomainElement requirement, IPackage owner)
        {
            // Init dialog data
            var viewData = ViewDataServiceFactory.InitViewData<TestCaseDialogData>(session, owner, 0, new List<Filter>());

            // Construct the TestCaseVerifyReqRshp data
            var rshp = new TestCaseVerifyReqRshpViewData()
            {
                RequirementId = EntityService.GetEntityId(session, requirement),
                RequirementName = requirement.Name,
                RequirementStereoTypeId = EntityService.GetEntityId(session, requirement.StereoType),
                RequirementStereoTypeName = requirement.StereoType.Name
            };

            // Inject the relationship
            viewData.TestCaseVerifyReqRshps = new ViewDataCollection<TestCaseVerifyReqRshpViewData>(new List<TestCaseVerifyReqRshpViewData>() { rshp });

            // The dialog data is initialized under owner and carries one relationship entry naming
            // the requirement and its stereotype. requirement.StereoType must be non-null, because
            // both its id and its name are read.
            return viewData;
        }
    }
}
