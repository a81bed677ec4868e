/*
 * Links test cases to activity diagrams through refines relationships, and ExecuteCommand sends
 * each operation id to one of three operations. Assigning existing diagrams and refining by a new
 * diagram both resolve the test case from the context entity with GetIElementFromContext, check
 * access rights, and end in CreateRefinesRelationship, which skips pairs that are already linked.
 * The browser query collects the diagram ids already linked to the test case, and the activities
 * whose diagrams are all linked, then passes them as extra filters to the element browser.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityServices.Filters;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;
using RiaViewData = Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityServices
{
    public partial class TestCaseExtensionService : IModelService
    {
        #region add activity diagram references

        /// <summary>
        /// Looks only at the diagram's own refines relationships and compares by Id on both ends:
        /// the source diagram, and the test case stored as the relationship's server element.
        /// </summary>
        private static bool RelationshipExists(ActivityDiagram sourceActivityDiagram,
            IElement targetTestCase)
        {
            return sourceActivityDiagram.ActDiagramRefinesTestCaseRshps.Any(r =>
                r.SourceActivityDiagram.Instance.Id == sourceActivityDiagram.Instance.Id &&
                r.Instance.ServerElement.Id == targetTestCase.Id);
        }

        private static void CreateRefinesRelationship(RiaSession session,
            ActivityDiagram sourceActivityDiagram, IElement targetTestCase)
        {
            // Keeps at most one relationship per diagram and test case pair, so a second call with
            // the same pair saves nothing.
            if (RelationshipExists(sourceActivityDiagram, targetTestCase)) return;

            var refinesRelationship = new ActDiagramRefinesTestCaseRshp(session)
            {
                ParentActivityDiagram = sourceActivityDiagram,
                SourceActivityDiagram = sourceActivityDiagram,
            };
            // The test case goes on the instance's ServerElement, the same side that
            // RelationshipExists compares against.
            refinesRelationship.Instance.ServerElement = targetTestCase;
            refinesRelationship.Name = string.Empty;
            // The stereotype is looked up by the wrapper's type name, so the relationship gets the
            // project's stereotype of that name.
            refinesRelationship.StereoType = session.GetProject().GetStereoTypeByName(session, nameof(ActDiagramRefinesTestCaseRshp));
            session.SaveOrUpdate(refinesRelationship);
        }

        private static IElement GetIElementFromContext(object contextEntity)
        {
            // contextEntity must be an AbstractDomainEntityWrapper, or this cast throws
            // InvalidCastException.
            var instance = ((AbstractDomainEntityWrapper)contextEntity).GetInstance();
            // When the context is a diagram node, its semantic element is used, so the
            // relationship points at the model element and not at the shape.
            if (instance is IAbstractDiagramNode aNode)
            {
                return aNode.SemanticElement;
            }

            return instance.CastToIElement();
        }

        #endregion

        #region assign activity diagrams by changed order

        public ViewData AssignTestCaseByActivityDiagrams(RiaSession session, object contextEntity,
                IEnumerable<ViewData> inputViewDatas,
                IEnumerable<Filter> filter)
        {
            ViewData outputViewData = null;
            var testCase = GetIElementFromContext(contextEntity);
            // When the test case lies in a pattern, every selected diagram must lie in that same
            // pattern; with no pattern, any diagram is accepted.
            var package = testCase.GetOwningPattern();
            if (package != null)
            {
                // All diagrams are validated in this loop before the next loop creates anything,
                // so a pattern mismatch leaves no new relationship behind.
                foreach (var viewData in inputViewDatas)
                {
                    var activityPackage =
                        session.QueryEntity<ActivityDiagram>(viewData.EntityId).CastToIElement().GetOwningPattern();
                    // A diagram outside any pattern is also rejected once the test case is inside
                    // one.
                    if (activityPackage == null || activityPackage != package)
                    {
                        throw new Exception("_MESSAGE_|ModelActivityComponent_Exceptions_TestCaseAssignToDiagramInPattenError");
                    }
                }
            }

            foreach (var viewData in inputViewDatas)
            {
                var activityDiagram = session.QueryEntity<ActivityDiagram>(viewData.EntityId);
                var entityId = session.GetEntityId(activityDiagram);
                // Write access is checked per diagram inside the loop, so when a later diagram
                // fails, relationships for the earlier ones have already been passed to
                // SaveOrUpdate.
                if (!entityId.HasWriteAccessKind())
                    throw new InsufficientAccessRightsException(RiaAccessScopes
                        .AccessKind.Write, entityId.ElementAccessKind);

                CreateRefinesRelationship(session, activityDiagram, testCase);
            }

            // Nothing assigns outputViewData, so this operation returns null.
            return outputViewData;
        }

        #endregion

        #region Refine TestCase by a new activity diagram

        /// <summary>
        /// Builds a ModelActivity in the chosen package and an ActivityDiagram owned by it, both
        /// named from the dialog data; only the activity is passed to SaveOrUpdate here.
        /// </summary>
        private static ActivityDiagram CreateActivityWithDiagram(RiaSession session, IPackage parentPackage, TestCaseRefineActDiagramDialogData activityDiagramViewData)
        {
            var modelActivity = new ModelActivity
            {
                Owner = parentPackage,
                Name = activityDiagramViewData.ActivityDiagramName,
                StereoType = session.GetProject().GetStereoTypeByName(session, nameof(ModelActivity))
            };

            var newDiagram = new ActivityDiagram(session)
            {
                Name = activityDiagramViewData.ActivityDiagramName,
                StereoType = session.GetProject().GetStereoTypeByName(session, nameof(ActivityDiagram))
            };
            newDiagram.Instance.Owner = modelActivity;

            session.SaveOrUpdate(modelActivity);
            return newDiagram;
        }

        public ViewData RefineTestCaseByActivityDiagram(RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            // Only the first input is read, and it must be TestCaseRefineActDiagramDialogData; an
            // empty input makes First throw InvalidOperationException.
            var viewData = (TestCaseRefineActDiagramDialogData)inputViewDatas.First();
            if (viewData.ParentPackageId == null)
            {
                throw new Exception("_MESSAGE_|ModelActivityComponent_Messages_PackageMustBeSelected");
            }

            var package = session.QueryEntity<IPackage>(viewData.ParentPackageId);

            var entityId = session.GetEntityId(package);
            // Create rights on the target package are checked before the activity or diagram is
            // built.
            if (!entityId.HasCreateAccessKind())
                throw new InsufficientAccessRightsException(RiaAccessScopes
                    .AccessKind.Create, entityId.ElementAccessKind);
            var testCase = GetIElementFromContext(contextEntity);


            var activityWithDiagram = CreateActivityWithDiagram(session, package, viewData);
            // The new diagram cannot already be linked, so this always builds a relationship.
            CreateRefinesRelationship(session, activityWithDiagram, testCase);

            // Returns the new diagram's window data fully loaded, so the client gets the whole
            // diagram in one response.
            return ViewDataServiceFactory.QueryViewData<ActivityDiagramWindowData>(session, activityWithDiagram,RiaViewData.EntityLoadLevel.FullyLoaded);
        }

        #endregion
        
        public ViewData ExecuteCommand(string operationId, RiaSession session, object contextEntity, IEnumerable<ViewData> inputViewDatas,
            IEnumerable<Filter> filter)
        {
            ViewData outputViewData = null;
            // Operation ids are matched by exact, case-sensitive comparison; any other id throws.
            if (operationId == "AssignTestCaseByActivityDiagrams")
            {
                outputViewData =
                    AssignTestCaseByActivityDiagrams(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "RefineTestCaseByActivityDiagram")
            {
                outputViewData = RefineTestCaseByActivityDiagram(session, contextEntity, inputViewDatas, filter);
            }
            else if (operationId == "QueryBrowserForActivityDialogAssignment")
            {
                outputViewData = QueryBrowserForActivityDialogAssignment(session, contextEntity, inputViewDatas, filter);
            }
            else
            {
                throw new Exception($"Unknown operation id: {operationId}");
            }

            return outputViewData;
        }
        
        #region browser of activity diagrams

        /// <summary>
        /// The browser in which the client picks the activity diagrams to assign to the test case:
        /// it offers the activity diagrams of packages (within the test case's pattern, if it has
        /// one) and leaves out the diagrams already assigned and the activities all of whose
        /// diagrams are.
        /// </summary>
        public ViewData QueryBrowserForActivityDialogAssignment(RiaSession session, object contextEntity,
            IEnumerable<ViewData> inputViewDatas, IEnumerable<Filter> filter)
        {
            var testCase = GetIElementFromContext(contextEntity);
            var sourceTestCase = (IDomainEntityWrapper)contextEntity;
            // The id lists are materialized once because the diagram ids are checked again inside
            // GetAlreadyAssignedModelActivityIds for every diagram tested.
            var alreadyAssignedActivityDiagramIds = GetAlreadyAssignedActivityDiagramIds(session, sourceTestCase).ToList();
            var alreadyAssignedModelActivityIds = GetAlreadyAssignedModelActivityIds(session, sourceTestCase, alreadyAssignedActivityDiagramIds).ToList();
            // The caller's filters are kept and the exclusion filters are appended after them.
            var browserFilter = filter.Concat(ModelActivityFilters.GetModelActivityFilters(session, testCase,
                alreadyAssignedActivityDiagramIds, alreadyAssignedModelActivityIds)).ToList();
            return new BrowserService().QueryBrowserForSelectElements(session, contextEntity, inputViewDatas, browserFilter);
        }

        private IEnumerable<long> GetAlreadyAssignedActivityDiagramIds(RiaSession session,
            IDomainEntityWrapper sourceTestCase)
        {
            // One diagram id per existing refines relationship of the test case.
            return GetActDiagramRefinesTestCaseRshps(session, sourceTestCase).OfType<ActDiagramRefinesTestCaseRshp>()
                .Select(rship => rship.SourceActivityDiagram.Id);
        }

        private IEnumerable<long> GetAlreadyAssignedModelActivityIds(RiaSession session,
            IDomainEntityWrapper sourceTestCase, IEnumerable<long> alreadyAssignedActivityDiagramIds)
        {
            // For each linked diagram, takes every diagram owned by its activity, and keeps the
            // activity only when all of those diagrams are linked already. For example, an
            // activity owning diagrams 10 and 11 with only 10 linked is dropped because 11 is
            // missing; once both are linked its id is emitted, once per diagram for each
            // relationship, so the same id can repeat.
            return GetActDiagramRefinesTestCaseRshps(session, sourceTestCase).OfType<ActDiagramRefinesTestCaseRshp>()
                .Select(rship => rship.SourceActivityDiagram.Activity.OwnedElements.OfType<IAbstractDiagram>()
                    .ToArray())
                .Where(diagrams =>
                    !diagrams.Any() || diagrams.All(diagram =>
                        alreadyAssignedActivityDiagramIds.Contains(diagram.Id)))
                .SelectMany(diagrams => diagrams.Select(diagram => diagram.Owner.Id));
        }

        private IEnumerable<IDomainEntityWrapper> GetActDiagramRefinesTestCaseRshps(RiaSession session,
            IDomainEntityWrapper testCase)
        {
            // Finds the relationships from the test case side: client dependencies whose
            // SubtypeName equals the wrapper's full type name, each wrapped again by that same
            // name. The query is lazy and runs anew each time a caller enumerates it.
            return testCase.GetInstance().CastToIElement().Clients.OfType<IDomainDependency>().Where(p =>
                    p.SubtypeName ==
                    "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActDiagramRefinesTestCaseRshp")
                .Select(p =>
                    session.GetWrapperInstance(
                        "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActDiagramRefinesTestCaseRshp",
                        p)
                );
        }
        #endregion
    }
}
