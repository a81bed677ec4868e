/*
 * Converts the links between test cases and project users, both current entities and their
 * revisions, into view data, and writes edits back. Reading fills the user's full name, the
 * project user id and, for current entities only, the owner id. With no source entity, the owner
 * id comes from the parent instead. Writing resolves the project user from its id and saves. The
 * view-data creation overload first builds the entity through the parent-based overload, then
 * fills in its test case, its name and its global stereotype.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using TestCaseEntityWrapperRevisions = Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions;
using EntityRevisions = Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices 
{
	/// <summary>
	/// Contains the business logic for the <see cref="TestCaseAssociatedProjectUserViewData"/> entity view data.
	/// </summary>
	public class TestCaseAssociatedProjectUserViewDataService : EntityAndRevisionViewDataServiceBase<TestCaseAssociatedProjectUserViewData, TestCaseAssociatedProjectUser, TestCaseEntityWrapperRevisions.TestCaseAssociatedProjectUserRevision>
	{
		/// <inheritdoc/>
		protected override void CopyFromEntity(RiaSession session, TestCaseAssociatedProjectUserViewData resultViewData, object parentEntity, TestCaseAssociatedProjectUser sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null && sourceEntity.ProjectUser != null)
			{
				// This assumes an assigned project user always has a user and database user;
				// a null further along that chain throws before the null check below runs.
				resultViewData.DatabaseUserFullName = sourceEntity.ProjectUser.User.DatabaseUser.FullName;
			}
			// When there is no source entity, a blank view data still gets its owner id, taken
			// from the parent entity.
			if (sourceEntity != null)
			{
				if (sourceEntity.ProjectUser != null)
				{
					resultViewData.ProjectUserId = EntityService.GetEntityId(session, sourceEntity.ProjectUser);
				}
				if (sourceEntity.Parent != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Parent);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		/// <inheritdoc/>
		protected override void CopyFromEntityRevision(RiaSession session, TestCaseAssociatedProjectUserViewData resultViewData, object parentEntity, TestCaseEntityWrapperRevisions.TestCaseAssociatedProjectUserRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			// This mirrors CopyFromEntity for revisions, but it never sets OwnerEntityId.
			if (sourceEntity != null && sourceEntity.ProjectUser != null)
			{
				resultViewData.DatabaseUserFullName = sourceEntity.ProjectUser.User.DatabaseUser.FullName;
			}
			if (sourceEntity != null)
			{
				if (sourceEntity.ProjectUser != null)
				{
					resultViewData.ProjectUserId = EntityService.GetEntityId(session, sourceEntity.ProjectUser);
				}
			}
		}

		/// <inheritdoc/>
		protected override void CopyToEntity(RiaSession session, TestCaseAssociatedProjectUser targetEntity, TestCaseAssociatedProjectUserViewData sourceViewData)
		{
			// The project user is looked up again by id on every save, and whatever QueryEntity
			// returns replaces the previous reference.
			targetEntity.ProjectUser = EntityService.QueryEntity<ProjectUser>(session, sourceViewData.ProjectUserId);
			session.SaveOrUpdate(targetEntity);
		}

		/// <inheritdoc/>
		protected override TestCaseAssociatedProjectUser CreateEntity(RiaSession session, object parentEntity, TestCaseAssociatedProjectUserViewData sourceViewData)
		{
			TestCaseAssociatedProjectUser newEntity = CreateEntity(session, parentEntity);
			// TestCase is copied from the Parent that the two-argument overload assigned.
			newEntity.TestCase = newEntity.Parent;
			newEntity.Name = string.Empty;
			newEntity.StereoType = session.GetGlobalStereoTypeByType(typeof(TestCaseAssociatedProjectUser));
			return newEntity;
		}

		/// <inheritdoc/>
		protected override TestCaseAssociatedProjectUser CreateEntity(RiaSession session, object parentEntity)
		{
			TestCaseAssociatedProjectUser result = null;
			// The method dispatches on the kind of parent. A TestCase is set as the wrapper's
			// Parent, and an IElement is set as the Parent of Instance. Any other domain entity
			// wrapper is unwrapped with GetInstance and tried again. A non-null parent that
			// matches none of these gives null.
			if (parentEntity is TestCase)
			{
				TestCase specificEntity = (TestCase)parentEntity;
				result = new TestCaseAssociatedProjectUser(session);
				result.Parent = specificEntity;
			}
			else if (parentEntity is IElement)
			{
				IElement specificEntity = (IElement)parentEntity;
				result = new TestCaseAssociatedProjectUser(session);
				result.Instance.Parent = specificEntity;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return result;
		}

	}
}
