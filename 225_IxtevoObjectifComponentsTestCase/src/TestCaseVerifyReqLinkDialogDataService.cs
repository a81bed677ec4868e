using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices
{
	/// <summary>
	/// Service to copy data of entity TestCaseVerifyReqLink
	/// to and from TestCaseVerifyReqLinkDialogData
	/// </summary>
	public class TestCaseVerifyReqLinkDialogDataService : EntityViewDataServiceBase<TestCaseVerifyReqLinkDialogData, TestCaseVerifyReqLink>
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
		protected override void CopyFromEntity(RiaSession session, TestCaseVerifyReqLinkDialogData resultViewData, object parentEntity, TestCaseVerifyReqLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// depth counts the levels still to load below this element; the child gets one level
			// less, clamped at 0 so a depth of 0 never turns negative.
			int childDepth = Math.Max(0, depth - 1);
			object viewDataParentEntity = parentEntity;

			if (sourceEntity != null)
			{
				GrandChildCounts grandChildCounts = null;
				
				// Only at depth 1 are the grand child counts fetched and passed on to the child
				// query; at any other depth null is passed.
				if (depth == 1)
				{
					// for a depth of 1, calculate the grand child counts in order to optimize the number of database round trips
					EntityId ownerId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, ownerId);
				}

				if (sourceEntity.TestCaseVerifyReqRshp != null)
				{
					resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<TestCaseVerifyReqRshpDialogData>(
						session, sourceEntity.TestCaseVerifyReqRshp, childDepth, filter, grandChildCounts);
				}

				// A link has one owner diagram. When both are set, the requirements diagram wins
				// and the use case diagram is ignored.
				if (sourceEntity.RequirementsDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);
				}
				else if (sourceEntity.UseCaseDiagram != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
				}
			}
			else
			{
				// With no source entity the view data describes a new, unsaved link, so its owner
				// comes from the parent passed in.
				if (parentEntity != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				// get EntityViewData for an unsaved parent
				resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<TestCaseVerifyReqRshpDialogData>(
					session, viewDataParentEntity, childDepth, filter);
			}
		}

		/// <summary>
		/// copies non-sub-object data from the sourceViewData argument into the targetEntity argument
		/// </summary>
		/// <param name="session">current session</param>
		/// <param name="targetEntity">target entity</param>
		/// <param name="sourceViewData">source viewdata to copy from</param>
		protected override void CopyToEntity(RiaSession session, TestCaseVerifyReqLink targetEntity, TestCaseVerifyReqLinkDialogData sourceViewData)
		{
			// Clearing the semantic element in the view data removes the relationship from the
			// link rather than deleting it.
			if (sourceViewData.SemanticElement == null)
			{
				targetEntity.TestCaseVerifyReqRshp = null;
			}
			else if (sourceViewData.SemanticElement.IsTransient == true)
			{
				// insert entity and add the inserted entity to targetEntity
				EntityId newId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);

				// Add a local copy of the inserted entity, as there should not be a local copy of targetEntity.SemanticElement.
				targetEntity.TestCaseVerifyReqRshp = EntityService.QueryEntity<TestCaseVerifyReqRshp>(session, newId);
			}
			else
			{
				// The entity is re-queried only when the view data points at a different
				// relationship than the one already held; otherwise the held instance is kept and
				// just updated.
				if ((null == targetEntity.TestCaseVerifyReqRshp) || (sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.TestCaseVerifyReqRshp)))
				{
					targetEntity.TestCaseVerifyReqRshp = EntityService.QueryEntity<TestCaseVerifyReqRshp>(session, sourceViewData.SemanticElement.EntityId);
				}

				// The relationship's own fields are written even when the reference did not
				// change.
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
			}

			// Save target entity if it has become persistent by having its first sub entity created.
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// creates a new entity with the parent given by parentEntity
		/// </summary>
		/// <param name="session">current session</param>
		/// <param name="parentEntity">the parent entity for the newly to create entity</param>
		protected override TestCaseVerifyReqLink CreateEntity(RiaSession session, object parentEntity)
		{
			TestCaseVerifyReqLink result = null;

			// The owner diagram types are matched by full type name, so this component needs no
			// compile-time reference to the requirement or use case components; a renamed or moved
			// class silently falls through to the later branches.
			if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
			{
				AbstractDomainEntityWrapper wrapper = (AbstractDomainEntityWrapper)parentEntity;

				result = new TestCaseVerifyReqLink(session);
				result.SetOwnerWrapper(wrapper);
			}
			else if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
			{
				AbstractDomainEntityWrapper wrapper = (AbstractDomainEntityWrapper)parentEntity;

				result = new TestCaseVerifyReqLink(session);
				result.SetOwnerWrapper(wrapper);
			}
			else if (parentEntity is IElement)
			{
				IElement parentElement = (IElement)parentEntity;

				result = new TestCaseVerifyReqLink(session);
				result.Instance.Parent = parentElement;
			}
			else if (typeof (IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			// Returns null when no branch matched.
			return result;
		}

		#endregion
	}
}
