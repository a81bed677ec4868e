/*
 * Maps TestCaseStep entities and their revisions to and from TestCaseDialogTestCaseStepViewData:
 * the deletion flag, the description, the name and the step's ElementPosition, held as an id plus
 * a position value. CopyToEntity writes edits back. It creates an ElementPosition when the view
 * data has none, removes the step outright when it is flagged deleted and nothing references it,
 * and otherwise reconciles the position by comparing ids. CreateEntity attaches a new step to a
 * TestCase or element parent and saves it at once. The static LoadExtendingEntities lists the
 * steps of a test case or test case revision for one form view data type and extension point,
 * pairing each step with this view data type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;

using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;


namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices
{
    public class TestCaseDialogTestCaseStepViewDataService :
        EntityAndRevisionViewDataServiceBase
            <
                TestCaseDialogTestCaseStepViewData,
                TestCaseStep,
                TestCaseStepRevision
            >
    {
        /// <summary>
        /// ElementPositionId and Position are set only when the step has an ElementPosition;
        /// otherwise they keep their earlier values. A null source sets only OwnerEntityId, from
        /// parentEntity, as in the control flow service.
        /// </summary>
        protected override void CopyFromEntity(
            RiaSession session,
            TestCaseDialogTestCaseStepViewData resultViewData,
            Object parentEntity,
            TestCaseStep sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.IsDeleted = sourceEntity.IsDeleted;
                resultViewData.StepDescription = sourceEntity.StepDescription;
                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Instance.ElementPosition != null)
                {
                    resultViewData.ElementPositionId = session.GetEntityId(sourceEntity.Instance.ElementPosition);
                    resultViewData.Position = sourceEntity.Instance.ElementPosition.Position;
                }

                if (sourceEntity.ParentTestCase != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.ParentTestCase);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
                }
            }
        }

        /// <summary>
        /// Revision counterpart of CopyFromEntity; it never sets OwnerEntityId, and a null revision
        /// leaves the view data unchanged.
        /// </summary>
        protected override void CopyFromEntityRevision(
            RiaSession session,
            TestCaseDialogTestCaseStepViewData resultViewData,
            Object parentEntity,
            TestCaseStepRevision sourceEntity,
            int depth,
            IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.IsDeleted = sourceEntity.IsDeleted;
                resultViewData.StepDescription = sourceEntity.StepDescription;
                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Instance.ElementPosition != null)
                {
                    resultViewData.ElementPositionId = session.GetEntityId(sourceEntity.Instance.ElementPosition);
                    resultViewData.Position = sourceEntity.Instance.ElementPosition.Position;
                }
            }
        }

        /// <summary>
        /// The stereotype is looked up by the name "TestCaseStep" rather than by type. The new step
        /// is saved at once with SaveOrUpdate, and null is not checked when the two-argument
        /// overload finds no matching parent type.
        /// </summary>
        protected override TestCaseStep CreateEntity(
            RiaSession session,
            Object parentEntity,
            TestCaseDialogTestCaseStepViewData sourceViewData)
        {
            var result = CreateEntity(session, parentEntity);

            result.Name = string.Empty;

               result.StereoType = session.GetGlobalStereoTypeByName("TestCaseStep");

            session.SaveOrUpdate(result);

            return result;
        }

        protected override void CopyToEntity(
            RiaSession session,
            TestCaseStep targetEntity,
            TestCaseDialogTestCaseStepViewData sourceViewData)
        {
            // Without a position id, a new ElementPosition pointing back at the step's instance is
            // created and saved. Its id is then written into sourceViewData, so the comparison
            // further down sees the view data and the entity referring to the same position. This
            // runs before the deletion check.
            if (sourceViewData.ElementPositionId == null)
            {
                targetEntity.Instance.ElementPosition =
                    new ElementPosition
                    {
                        Element = targetEntity.Instance,
                        Position = sourceViewData.Position
                    };
                session.SaveOrUpdate(targetEntity.Instance.ElementPosition);
                sourceViewData.ElementPositionId = session.GetEntityId(targetEntity.Instance.ElementPosition);
            }

            var targetElement = targetEntity.CastToIElement();
            // A step flagged as deleted is removed from the session only while no artifact
            // relationship refers to it, and is then left untouched; otherwise it stays stored
            // with IsDeleted set.
            if (sourceViewData.IsDeleted && !targetElement.ArtifactRelationships.Any())
            {
                session.Delete(targetEntity);
                return;
            }

            targetEntity.IsDeleted = sourceViewData.IsDeleted;
            targetEntity.StepDescription = sourceViewData.StepDescription;
            targetEntity.Instance.Name = sourceViewData.Name;

            // Holds the id of the position currently on the entity, or null when it has none, for
            // comparison with the view data's id.
            var targetElementPositionEntityId = targetEntity.Instance.ElementPosition == null ?
                null : session.GetEntityId(targetEntity.Instance.ElementPosition);

            // There are three outcomes here. No id clears the position. An id that differs even
            // when versions are ignored swaps in the position queried by that id, without copying
            // the Position value onto it. Otherwise the ids match when versions are ignored.
            if (sourceViewData.ElementPositionId == null)
            {
                targetEntity.Instance.ElementPosition = null;
            }
            else if (!sourceViewData.ElementPositionId.EqualsIgnoreVersion(targetElementPositionEntityId))
            {
                targetEntity.Instance.ElementPosition = session.QueryEntity<ElementPosition>(sourceViewData.ElementPositionId);
            }

            else if (targetElementPositionEntityId == sourceViewData.ElementPositionId)
            {
                targetEntity.Instance.ElementPosition.Position = sourceViewData.Position;
                session.SaveOrUpdate(targetEntity.Instance.ElementPosition);
            }
            else
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
            }

            session.SaveOrUpdate(targetEntity);
        }
        /// <summary>
        /// Uses the same dispatch as the control flow service. A TestCase parent sets
        /// ParentTestCase, an IElement sets Instance.Parent, a domain wrapper is unwrapped and
        /// tried again, and any other type gives null.
        /// </summary>
        protected override TestCaseStep CreateEntity(
            RiaSession session,
            Object parentEntity)
        {
            TestCaseStep result = null;
            if (parentEntity is TestCase)
            {
                TestCase testCase = (TestCase)parentEntity;
                result = new TestCaseStep(session);
                result.ParentTestCase = testCase;
            }
            else
            if (parentEntity is IElement)
            {
                IElement element = (IElement)parentEntity;
                result = new TestCaseStep(session);
                result.Instance.Parent = element;
            }
            else
            if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }
        /// <summary>
        /// Answers only for the FormDataExtensionTestStepsViewData type with the extension point
        /// "TestCaseSteps"; any other combination yields an empty sequence. Types are matched by
        /// their full name strings, so renaming or moving any of them stops the match. Each step
        /// wrapper found is passed through GetItems with the filter and returned paired with
        /// TestCaseDialogTestCaseStepViewData.
        /// </summary>
        public static IEnumerable<KeyValuePair<Object, Type>> LoadExtendingEntities(
            RiaSession session,
            Type parentViewDataType,
            string extensionPointName,
            Object parentEntity,
            IEnumerable<Filter> filter)
        {
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.FormsComponent.FormsViewDatas.FormDataExtensionTestStepsViewData" &&
                extensionPointName == "TestCaseSteps")
            {
                // The check compares the exact runtime type name, so a subclass of TestCase or
                // TestCaseRevision falls through to the exception.
                if (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")
                {
                    TestCase testCase = (TestCase)parentEntity;      
                    foreach (var testCaseStep in GetItems(session, testCase.GetDomainElementChildWrappers<TestCaseStep>(session), "TestCaseSteps", filter))
                    {
                        yield return new KeyValuePair<Object, Type>(testCaseStep, typeof(TestCaseDialogTestCaseStepViewData));
                    }
                }
                else if (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseRevision")
                {
                    TestCaseRevision testCase = (TestCaseRevision)parentEntity;
                    foreach (var testCaseStep in GetItems(session, testCase.GetDomainElementChildWrappers<TestCaseStepRevision>(session), "TestCaseSteps", filter))
                    {
                        yield return new KeyValuePair<Object, Type>(testCaseStep, typeof(TestCaseDialogTestCaseStepViewData));
                    }
                }
                else
                {
                    // Because the method is an iterator, this exception surfaces only when the
                    // caller starts enumerating, not when LoadExtendingEntities is called.
                    throw new InvalidOperationException(
                        "TestCaseSteps cannot be loaded for any other parent entity than TestCase or TestCaseRevision.");
                }
            }
        }
    }
}
