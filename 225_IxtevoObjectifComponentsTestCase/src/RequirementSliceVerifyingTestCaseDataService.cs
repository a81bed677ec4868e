using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices
{
    /// <summary>
    /// Service to copy data of entity TestCaseVerifyReqRshp
    /// to and from RequirementSliceVerifyingTestCaseData
    /// </summary>
    public class RequirementSliceVerifyingTestCaseDataService : EntityViewDataServiceBase<RequirementSliceVerifyingTestCaseData, TestCaseVerifyReqRshp>
    {
        #region Internal functions

        /// <summary>
        /// copies all non-sub-object data from the sourceEntity argument into the resultViewData argument
        /// </summary>
        /// <param name="session">current session</param>
        /// <param name="resultViewData">target viewdata</param>
        /// <param name="parentEntity">copied from parent</param>
        /// <param name="sourceEntity">source entity to copy from</param>
        /// <param name="entityType">concrete type of entity</param>
        /// <param name="depth">tree depth of the element below its parent</param>
        /// <param name="filter">expression, that says whether the element should be part of the tree</param>
        protected override void CopyFromEntity(RiaSession session, RequirementSliceVerifyingTestCaseData resultViewData,
            object parentEntity, TestCaseVerifyReqRshp sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The stereotype hierarchy is empty both for a new row and for a relationship without
            // a source test case.
            resultViewData.StereoTypeHierarchy = (null == sourceEntity || null == sourceEntity.SourceTestCase) ? String.Empty : sourceEntity.SourceTestCase.StereoType.GetStereoTypeHierarchy(session);
            if (sourceEntity != null)
            {
                // copy all non-sub-object data from sourceEntity to the resultViewData
                if (sourceEntity.SourceTestCase != null)
                {
                    resultViewData.SourceTestCaseId = EntityService.GetEntityId(session, sourceEntity.SourceTestCase);
                    resultViewData.SourceTestCaseName = sourceEntity.SourceTestCase.Instance.Name;
                }
                if (sourceEntity.ParentTestCase != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentTestCase);
                }
            }
            else
            {
                // A new row only gets its owner; the source test case fields stay unset until one
                // is chosen.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        /// <summary>
        /// copies non-sub-object data from the sourceViewData argument into the targetEntity argument
        /// </summary>
        /// <param name="session">current session</param>
        /// <param name="targetEntity">target entity</param>
        /// <param name="sourceViewData">source viewdata to copy from</param>
        protected override void CopyToEntity(RiaSession session, TestCaseVerifyReqRshp targetEntity, RequirementSliceVerifyingTestCaseData sourceViewData)
        {
            // currentId is null when no source test case is set yet, so the comparisons below
            // handle a first assignment.
            var currentId = targetEntity.SourceTestCase == null ? null : EntityService.GetEntityId(session, targetEntity.SourceTestCase);
            // A cleared id removes the source test case from the relationship.
            if (null == sourceViewData.SourceTestCaseId)
            {
                targetEntity.SourceTestCase = null;
            }
            else if (!sourceViewData.SourceTestCaseId.EqualsIgnoreVersion(currentId))
            {
                targetEntity.SourceTestCase = EntityService.QueryEntity<TestCase>(session, sourceViewData.SourceTestCaseId);
            }
            else if (currentId == sourceViewData.SourceTestCaseId)
            {
                targetEntity.SourceTestCase.Instance.Name = sourceViewData.SourceTestCaseName;
                session.SaveOrUpdate(targetEntity.SourceTestCase);
            }
            else
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }


            // Save target entity if it has become persistent by having its first sub entity created.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// creates a new entity with the parent given by parentEntity
        /// </summary>
        /// <param name="session">current session</param>
        /// <param name="parentEntity">the parent entity for the newly to create entity</param>
        protected override TestCaseVerifyReqRshp CreateEntity(RiaSession session, object parentEntity)
        {
            TestCaseVerifyReqRshp result = null;

            // TestCase is tested before IElement so a test case parent becomes ParentTestCase.
            if (parentEntity is TestCase)
            {
                TestCase parentTestCase = (TestCase)parentEntity;

                result = new TestCaseVerifyReqRshp(session);
                result.ParentTestCase = parentTestCase;
            }
            else if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;

                result = new TestCaseVerifyReqRshp(session);
                result.Instance.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            // Null when the parent matched no known kind.
            return result;
        }

        /// <summary>
        /// Method to retrieve extended entities in RequirementSliceVerifyingTestCaseData behaviour
        /// </summary>
        /// <param name="session">current session</param>
        /// <param name="parentViewDataType">viewdata type of parent from extension point</param>
        /// <param name="extensionPointName">extension point in the connected viewdata</param>
        /// <param name="parentEntity">entity of container, which is extended by visitor. With this entity some additional filtering can be performed</param>
        /// <param name="filter">extensions may be filtered by this filter</param>
        /// <returns>all entities extending given extension point</returns>
        public new static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            // For a requirement slice => list the test cases verifying the requirement.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementSliceViewData" &&
                extensionPointName == "TestCases" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
            {
                AbstractDomainEntityWrapper wrapper = (AbstractDomainEntityWrapper)parentEntity;
                // The relationships come from the requirement's domain dependency targets, so only
                // test cases that point at this requirement are listed, narrowed further by the
                // filter.
                foreach (TestCaseVerifyReqRshp testCaseVerifyingReqRshp in GetItems<TestCaseVerifyReqRshp>(session, wrapper.GetDomainDependencyTargets<TestCaseVerifyReqRshp>(session), "DomainDependencyTargets", filter))
                {
                    // Each relationship is returned with the view data type used to show it in the
                    // slice; nothing is returned for any other extension point.
                    yield return new KeyValuePair<object, Type>(
                        testCaseVerifyingReqRshp,
                        typeof(RequirementSliceVerifyingTestCaseData));
                }
            }
        }
        #endregion
    }
}
