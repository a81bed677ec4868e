/*
 * Maps a relationship saying a test case verifies a use case, from either a live entity or a
 * revision, into a UseCaseVerifyingTestCaseViewData holding the target use case id, the source
 * test case's id, identifier, name and stereotype, the stereotype hierarchy and the owner id. The
 * static LoadExtendingEntities hook lazily yields such relationships as extra children of a use
 * case dialog, each paired with this view data type.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices
{
    public class UseCaseVerifyingTestCaseViewDataService : EntityAndRevisionViewDataServiceBase<UseCaseVerifyingTestCaseViewData, TestCaseVerifyUseCaseRshp, TestCaseVerifyUseCaseRshpRevision>
    {
        /// <summary>
        /// Fields whose source references are null are not assigned and keep whatever value
        /// resultViewData already had.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, UseCaseVerifyingTestCaseViewData resultViewData, object parentEntity, TestCaseVerifyUseCaseRshp sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
			// This runs only when the relationship, its SourceTestCase and that test case's
			// StereoType are all set.
			if (sourceEntity != null && sourceEntity.SourceTestCase != null && sourceEntity.SourceTestCase.StereoType != null) { resultViewData.TestCaseStereoTypeHierarchy = sourceEntity.SourceTestCase.StereoType.GetStereoTypeHierarchy(session); }
			if(sourceEntity != null)
			{
				// The target use case is read from the relationship's Instance.ServerElement, not
				// from a use case property on the relationship.
				if (sourceEntity.Instance.ServerElement != null) { resultViewData.TargetUseCaseId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement); }
				if (sourceEntity.SourceTestCase != null)
				{ 
					resultViewData.SourceTestCaseId = EntityService.GetEntityId(session, sourceEntity.SourceTestCase);
					resultViewData.SourceTestCaseIdentifier = sourceEntity.SourceTestCase.Identifier;
					resultViewData.SourceTestCaseName = sourceEntity.SourceTestCase.Instance.Name;
					// The stereotype id and name come from Instance.StereoType, which is checked
					// separately from the StereoType used for the hierarchy above.
					if (sourceEntity.SourceTestCase.Instance.StereoType != null)
					{ 
						resultViewData.SourceTestCaseStereoTypeId = EntityService.GetEntityId(session, sourceEntity.SourceTestCase.Instance.StereoType);
						resultViewData.SourceTestCaseStereoTypeName = sourceEntity.SourceTestCase.Instance.StereoType.Name;
					}
				}
				// The owner is the relationship's ParentTestCase; if that is null, the owner stays
				// unset even when parentEntity is given, since the else branch runs only for a
				// null sourceEntity.
				if (sourceEntity.ParentTestCase != null) { resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentTestCase); }
			}
			else
			{
				if(parentEntity != null) { resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity); }
			}
		}
		/// <summary>
		/// Mirrors CopyFromEntity for a revision, except that OwnerEntityId is never set here,
		/// neither from ParentTestCase nor from parentEntity.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, UseCaseVerifyingTestCaseViewData resultViewData, object parentEntity, TestCaseVerifyUseCaseRshpRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			// The hierarchy here comes from the source test case's StereoType, when it is set.
			if (sourceEntity != null && sourceEntity.SourceTestCase != null && sourceEntity.SourceTestCase.StereoType != null) { resultViewData.TestCaseStereoTypeHierarchy = sourceEntity.SourceTestCase.StereoType.GetStereoTypeHierarchy(session); }
			if(sourceEntity != null)
			{
				if (sourceEntity.Instance.ServerElement != null) { resultViewData.TargetUseCaseId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement); }
				if (sourceEntity.SourceTestCase != null)
				{ 
					resultViewData.SourceTestCaseId = EntityService.GetEntityId(session, sourceEntity.SourceTestCase);
					resultViewData.SourceTestCaseIdentifier = sourceEntity.SourceTestCase.Identifier;
					resultViewData.SourceTestCaseName = sourceEntity.SourceTestCase.Instance.Name;
					if (sourceEntity.SourceTestCase.Instance.StereoType != null)
					{ 
						resultViewData.SourceTestCaseStereoTypeId = EntityService.GetEntityId(session, sourceEntity.SourceTestCase.Instance.StereoType);
						resultViewData.SourceTestCaseStereoTypeName = sourceEntity.SourceTestCase.Instance.StereoType.Name;
					}
				}
			}
		}
		#region Relations
		/// <summary>
		/// Matches the parent view data by its full type name string and the "AdditionalChildren"
		/// extension point. Because of yield, nothing is fetched until the result is enumerated.
		/// The two checks are independent, so a parent that is both IUseCase and IUseCaseRevision
		/// would have its relationships yielded twice.
		/// </summary>
		public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
		{
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDialogData" && extensionPointName == "AdditionalChildren" && parentEntity is IUseCase)
				foreach (var entity in GetItems(session, ((IUseCase)parentEntity).GetTestCaseVerifyUseCaseRshps(session), "TestCaseVerifyUseCaseRshps", filter))
					yield return new KeyValuePair<object, Type>(entity, typeof(UseCaseVerifyingTestCaseViewData));
			// Same as the branch above, but reads the relationships through the use case revision.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDialogData" && extensionPointName == "AdditionalChildren" && parentEntity is IUseCaseRevision)
				foreach (var entity in GetItems(session, ((IUseCaseRevision)parentEntity).GetTestCaseVerifyUseCaseRshps(session), "TestCaseVerifyUseCaseRshps", filter))
					yield return new KeyValuePair<object, Type>(entity, typeof(UseCaseVerifyingTestCaseViewData));
		}
		#endregion
	}
}
