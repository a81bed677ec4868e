/*
 * Builds view data for a test case that verifies a requirement, seen from the requirement side,
 * from a TestCaseVerifyReqRshp or one of its revisions. Both copy methods read the target
 * requirement's id and the source test case's id, identifier, name and stereotype. Only the
 * live-entity path sets OwnerEntityId. The static LoadExtendingEntities answers the requirement
 * dialog's "AdditionalChildren" extension point: it yields the matching relationships, each paired
 * with VerifyingTestCaseViewData as the view-data type to build.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices
{
    public class VerifyingTestCaseViewDataService : EntityAndRevisionViewDataServiceBase<VerifyingTestCaseViewData, TestCaseVerifyReqRshp, TestCaseVerifyReqRshpRevision>
    {
        protected override void CopyFromEntity(RiaSession session, VerifyingTestCaseViewData resultViewData, object parentEntity, TestCaseVerifyReqRshp sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null && sourceEntity.SourceTestCase != null && sourceEntity.SourceTestCase.StereoType != null)
            {
                // Set only when SourceTestCase and its StereoType are present, as the block
                // below allows SourceTestCase to be null.
                resultViewData.TestCaseStereoTypeHierarchy = sourceEntity.SourceTestCase.StereoType.GetStereoTypeHierarchy(session);
            }
            // Each field below is set only when its source is present; missing parts leave the
            // view-data fields unset.
            if (sourceEntity != null)
            {
                if (sourceEntity.Instance.ServerElement != null)
                {
                    resultViewData.TargetRequirementId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement);
                }
                if (sourceEntity.SourceTestCase != null)
                {
                    resultViewData.SourceTestCaseId = EntityService.GetEntityId(session, sourceEntity.SourceTestCase);
                    resultViewData.SourceTestCaseIdentifier = sourceEntity.SourceTestCase.Identifier;
                    resultViewData.SourceTestCaseName = sourceEntity.SourceTestCase.Instance.Name;
                    // The hierarchy above reads SourceTestCase.StereoType, while the id and name
                    // here read SourceTestCase.Instance.StereoType; each is null-checked on its
                    // own.
                    if (null != sourceEntity.SourceTestCase.Instance.StereoType)
                    {
                        resultViewData.TestCaseStereoTypeId = EntityService.GetEntityId(session, sourceEntity.SourceTestCase.Instance.StereoType);
                        resultViewData.TestCaseStereoTypeName = sourceEntity.SourceTestCase.Instance.StereoType.Name;
                    }
                }
                // The owner is the relationship's ParentTestCase, not the requirement that
                // ServerElement points to.
                if (sourceEntity.ParentTestCase != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentTestCase);
                }
            }
            else
            {
                // With no relationship, the owner falls back to parentEntity; if that is null,
                // nothing is set.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        /// <summary>
        /// Matches types by their full names as strings. If those classes are renamed or moved,
        /// both branches silently yield nothing. The two entity-name tests exclude each other, so
        /// at most one branch yields. The dialog and extension-point tests run first;
        /// parentEntity.GetType() runs only once they pass, and it throws if parentEntity is null.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            if ((null != parentViewDataType.FullName && "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementDialogData" == parentViewDataType.FullName) && ((null != extensionPointName && "AdditionalChildren" == extensionPointName) && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")))
            {
                // For a live requirement, its domain dependency targets of type
                // TestCaseVerifyReqRshp are collected and passed through GetItems with the filter
                // under the name "DomainDependencyTargets".
                var typeSafeEntity = (AbstractDomainEntityWrapper)parentEntity;
                foreach (var child in GetItems(session, typeSafeEntity.GetDomainDependencyTargets<TestCaseVerifyReqRshp>(session), "DomainDependencyTargets", filter))
                {
                    yield return new KeyValuePair<object, Type>(child, typeof(VerifyingTestCaseViewData));
                }
            }
            if ((null != parentViewDataType.FullName && "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementDialogData" == parentViewDataType.FullName) && ((null != extensionPointName && "AdditionalChildren" == extensionPointName) && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision")))
            {
                // The revision branch does the same with TestCaseVerifyReqRshpRevision targets, so
                // a requirement revision lists relationship revisions.
                var typeSafeEntity = (AbstractDomainEntityWrapperRevision)parentEntity;
                foreach (var child in GetItems(session, typeSafeEntity.GetDomainDependencyTargets<TestCaseVerifyReqRshpRevision>(session), "DomainDependencyTargets", filter))
                {
                    yield return new KeyValuePair<object, Type>(child, typeof(VerifyingTestCaseViewData));
                }
            }
        }

        /// <summary>
        /// Mirrors CopyFromEntity for a revision, but sets no OwnerEntityId.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, VerifyingTestCaseViewData resultViewData, object parentEntity, TestCaseVerifyReqRshpRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null && sourceEntity.SourceTestCase != null && sourceEntity.SourceTestCase.StereoType != null)
            {
                // Reads the stereotype from the source test case, like CopyFromEntity.
                resultViewData.TestCaseStereoTypeHierarchy = sourceEntity.SourceTestCase.StereoType.GetStereoTypeHierarchy(session);
            }
            // As on the entity path, TargetRequirementId and the test case fields are filled
            // independently, each only when its source is non-null.
            if (sourceEntity != null)
            {
                if (sourceEntity.Instance.ServerElement != null)
                {
                    resultViewData.TargetRequirementId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement);
                }
                if (sourceEntity.SourceTestCase != null)
                {
                    resultViewData.SourceTestCaseId = EntityService.GetEntityId(session, sourceEntity.SourceTestCase);
                    resultViewData.SourceTestCaseIdentifier = sourceEntity.SourceTestCase.Identifier;
                    resultViewData.SourceTestCaseName = sourceEntity.SourceTestCase.Instance.Name;
                    // Id and name come from Instance.StereoType, while the hierarchy above comes
                    // from SourceTestCase.StereoType.
                    if (null != sourceEntity.SourceTestCase.Instance.StereoType)
                    {
                        resultViewData.TestCaseStereoTypeId = EntityService.GetEntityId(session, sourceEntity.SourceTestCase.Instance.StereoType);
                        resultViewData.TestCaseStereoTypeName = sourceEntity.SourceTestCase.Instance.StereoType.Name;
                    }
                }
            }
        }
    }
}
