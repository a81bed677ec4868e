/*
 * Maps a TestCaseVerifyUseCaseRshp, or its revision, onto a view data that describes the linked
 * use case. The client element becomes TestCaseId, and the server element supplies the use case
 * id, name, stereotype and stereotype hierarchy. CopyToEntity first fills defaults: a test case id
 * taken from the parent, an empty name and a stereotype chosen by type. It then relinks the client
 * element and compares the view's use case id with the current server element to decide whether to
 * clear, switch or rename the use case, or to reject the edit as a version conflict. CreateEntity
 * resolves the parent as in the sibling services.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices
{
    public class TestCaseVerifyUseCaseRshpViewDataService : EntityAndRevisionViewDataServiceBase<TestCaseVerifyUseCaseRshpViewData, TestCaseVerifyUseCaseRshp,
        TestCaseVerifyUseCaseRshpRevision>
    {
        protected override void CopyFromEntity(RiaSession session, TestCaseVerifyUseCaseRshpViewData resultViewData, Object parentEntity, TestCaseVerifyUseCaseRshp sourceEntity,
                                    Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // With no source entity, only OwnerEntityId is set, from parentEntity, so a new row
            // still knows its owner.
            if (sourceEntity != null)
            {
                // The hierarchy is read only when the use case has a StereoType, like the id and
                // name below.
                if (sourceEntity.Instance.ServerElement != null && sourceEntity.Instance.ServerElement.StereoType != null)
                {
                    resultViewData.UseCaseStereoTypeHierarchy = sourceEntity.Instance.ServerElement.StereoType.GetStereoTypeHierarchy(session);
                }

                if (sourceEntity.Instance.ClientElement != null)
                {
                    // The relationship's client end is reported as the test case.
                    resultViewData.TestCaseId = session.GetEntityId(sourceEntity.Instance.ClientElement);
                }
                if (sourceEntity.Instance.ServerElement != null)
                {
                    resultViewData.UseCaseId = session.GetEntityId(sourceEntity.Instance.ServerElement);
                    resultViewData.UseCaseName = sourceEntity.Instance.ServerElement.Name;

                    if (sourceEntity.Instance.ServerElement.StereoType != null)
                    {
                        resultViewData.UseCaseStereoTypeId = session.GetEntityId(sourceEntity.Instance.ServerElement.StereoType);
                        resultViewData.UseCaseStereoTypeName = sourceEntity.Instance.ServerElement.StereoType.Name;
                    }
                }
                // Only the live entity reports an owner; CopyFromEntityRevision has no matching
                // step.
                if (sourceEntity.ParentTestCase != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.ParentTestCase);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
            }
        }

        /// <summary>
        /// Same as CopyFromEntity but without OwnerEntityId or a parentEntity fallback.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, TestCaseVerifyUseCaseRshpViewData resultViewData, Object parentEntity, TestCaseVerifyUseCaseRshpRevision sourceEntity,
                                    int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                if (sourceEntity.Instance.ServerElement != null && sourceEntity.Instance.ServerElement.StereoType != null)
                {
                    resultViewData.UseCaseStereoTypeHierarchy = sourceEntity.Instance.ServerElement.StereoType.GetStereoTypeHierarchy(session);
                }

                if (sourceEntity.Instance.ClientElement != null)
                {
                    resultViewData.TestCaseId = session.GetEntityId(sourceEntity.Instance.ClientElement);
                }
                if (sourceEntity.Instance.ServerElement != null)
                {
                    resultViewData.UseCaseId = session.GetEntityId(sourceEntity.Instance.ServerElement);
                    resultViewData.UseCaseName = sourceEntity.Instance.ServerElement.Name;

                    if (sourceEntity.Instance.ServerElement.StereoType != null)
                    {
                        resultViewData.UseCaseStereoTypeId = session.GetEntityId(sourceEntity.Instance.ServerElement.StereoType);
                        resultViewData.UseCaseStereoTypeName = sourceEntity.Instance.ServerElement.StereoType.Name;
                    }
                }
            }
        }

        protected override void CopyToEntity(RiaSession session, TestCaseVerifyUseCaseRshp targetEntity, TestCaseVerifyUseCaseRshpViewData sourceViewData)
        {
            // The test case id is defaulted from ParentTestCase only when the entity has no
            // SourceTestCase and the view data has no TestCaseId; the default is written back into
            // sourceViewData so the client element lookup below has an id.
            if (targetEntity.SourceTestCase == null)
            {
                if (sourceViewData.TestCaseId == null)
                {
                    sourceViewData.TestCaseId = session.GetEntityId(targetEntity.ParentTestCase);
                }
            }

            // A null name is replaced with an empty string before saving.
            if (targetEntity.Name == null)
            {
                targetEntity.Name = string.Empty;
            }

            // A missing stereotype is looked up by the entity's runtime type, not by a name
            // string.
            if (targetEntity.StereoType == null)
            {
                targetEntity.StereoType = session.GetGlobalStereoTypeByType(targetEntity.GetType());
            }

            // The client element is replaced on every save from TestCaseId, including a TestCaseId
            // defaulted above.
            targetEntity.Instance.ClientElement = session.QueryEntity<IElement>(sourceViewData.TestCaseId);

            // Holds null when no use case is linked yet, so any non-null UseCaseId in the view
            // data then counts as a switch.
            EntityId previousUseCaseId = targetEntity.Instance.ServerElement == null
                ? null
                : session.GetEntityId(targetEntity.Instance.ServerElement);

            // An id that differs ignoring version (entity holds use case A, view holds B) switches
            // the link to B. Ids equal by == (A against A) rename A. Ids that match ignoring
            // version but are not equal by == are taken as a stale edit and raise a version
            // conflict.
            if (sourceViewData.UseCaseId == null)
            {
                targetEntity.Instance.ServerElement = null;
            }
            else if (!sourceViewData.UseCaseId.EqualsIgnoreVersion(previousUseCaseId))
            {
                targetEntity.Instance.ServerElement = session.QueryEntity<IElement>(sourceViewData.UseCaseId);
            }
            else if (previousUseCaseId == sourceViewData.UseCaseId)
            {
                // Renaming writes to the use case itself and saves it separately, before the
                // relationship is saved.
                targetEntity.Instance.ServerElement.Name = sourceViewData.UseCaseName;
                session.SaveOrUpdate(targetEntity.Instance.ServerElement);
            }
            else
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            // The relationship is saved last, after its client element, server element, name and
            // stereotype are set.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// A TestCase parent sets ParentTestCase, and an IElement parent sets Instance.Parent. A
        /// domain wrapper is unwrapped through GetInstance and resolved again; any other type
        /// returns null.
        /// </summary>
        protected override TestCaseVerifyUseCaseRshp CreateEntity(RiaSession session, object parentEntity)
        {
            TestCaseVerifyUseCaseRshp result = null;
            if (parentEntity is TestCase)
            {
                TestCase parentTestCase = (TestCase)parentEntity;
                result = new TestCaseVerifyUseCaseRshp(session);
                result.ParentTestCase = parentTestCase;
            }
            else if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;
                result = new TestCaseVerifyUseCaseRshp(session);
                result.Instance.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
}
