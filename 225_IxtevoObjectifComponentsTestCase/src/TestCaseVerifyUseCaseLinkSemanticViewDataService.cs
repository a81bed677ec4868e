/*
 * Maps a TestCaseVerifyUseCaseRshp relationship, or one of its revisions, onto a link view data
 * holding name, stereotype, server element, source test case and owner ids, and writes name,
 * source test case and server element back onto the entity. New links are built in two steps: the
 * view-data overload of CreateEntity calls the parent-based overload, then assigns a global
 * stereotype looked up by name. The parent-based overload attaches the new relationship to a
 * TestCase or an IElement. It also unwraps a domain entity wrapper and tries again.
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
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices
{
    public class TestCaseVerifyUseCaseLinkSemanticViewDataService : EntityAndRevisionViewDataServiceBase<TestCaseVerifyUseCaseLinkSemanticViewData,
        TestCaseVerifyUseCaseRshp, TestCaseVerifyUseCaseRshpRevision>
    {
        /// <summary>
        /// With no source entity, only OwnerEntityId is set, from parentEntity, so a new link can
        /// still name its owner; if both are null the view data stays unchanged. Each optional
        /// reference is null-checked separately, so a missing stereotype, server element or source
        /// test case leaves its id fields at their current values.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, TestCaseVerifyUseCaseLinkSemanticViewData resultViewData, Object parentEntity, TestCaseVerifyUseCaseRshp sourceEntity,
                                    Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;

                // The stereotype's id and name are read under the same guard because reading Name
                // would throw on a null stereotype.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.Instance.ServerElement != null)
                {
                    resultViewData.ServerElementId = session.GetEntityId(sourceEntity.Instance.ServerElement);
                }

                if (sourceEntity.SourceTestCase != null)
                {
                    resultViewData.SourceTestCaseId = session.GetEntityId(sourceEntity.SourceTestCase);
                }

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
        /// Mirrors CopyFromEntity for a revision but never sets OwnerEntityId and has no
        /// parentEntity fallback, so a null revision leaves the view data unchanged.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, TestCaseVerifyUseCaseLinkSemanticViewData resultViewData, Object parentEntity, TestCaseVerifyUseCaseRshpRevision sourceEntity,
                                            int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.Instance.ServerElement != null)
                {
                    resultViewData.ServerElementId = session.GetEntityId(sourceEntity.Instance.ServerElement);
                }

                if (sourceEntity.SourceTestCase != null)
                {
                    resultViewData.SourceTestCaseId = session.GetEntityId(sourceEntity.SourceTestCase);
                }
            }
        }

        protected override void CopyToEntity(RiaSession session, TestCaseVerifyUseCaseRshp targetEntity, TestCaseVerifyUseCaseLinkSemanticViewData sourceViewData)
        {
            // Query-only view data returns before any assignment, so neither the entity nor the
            // session is touched.
            if (sourceViewData.IsQueryOnly)
            {
                return;
            }

            // Name, source test case and server element are overwritten from the view data on
            // every non-query save, while stereotype and parent are left as they are.
            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.SourceTestCase = session.QueryEntity<TestCase>(sourceViewData.SourceTestCaseId);
            targetEntity.Instance.ServerElement = session.QueryEntity<IElement>(sourceViewData.ServerElementId);

            session.SaveOrUpdate(targetEntity);
        }

        protected override TestCaseVerifyUseCaseRshp CreateEntity(RiaSession session, Object parentEntity, TestCaseVerifyUseCaseLinkSemanticViewData sourceViewData)
        {
            // The parent-based overload decides where the relationship hangs, and the stereotype
            // is then set on the entity it returns, looked up by its global name.
            TestCaseVerifyUseCaseRshp entity = CreateEntity(session, parentEntity);

            entity.StereoType = session.GetGlobalStereoTypeByName("TestCaseVerifyUseCaseRshp");

            return entity;
        }

        protected override TestCaseVerifyUseCaseRshp CreateEntity(RiaSession session, object parentEntity)
        {
            // Stays null when parentEntity matches none of the three branches, and that null is
            // what gets returned.
            TestCaseVerifyUseCaseRshp result = null;
            // The branches are tested in order, so a TestCase is handled here even if it would
            // also match a later test.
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
                // Recurses on the wrapped instance; for example, a wrapper around a TestCase ends
                // up in the first branch and sets ParentTestCase.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
}
