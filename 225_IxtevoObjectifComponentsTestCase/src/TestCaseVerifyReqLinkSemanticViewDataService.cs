using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices
{
	/// <summary>
	/// Auto-generated view data service (code document version: 2.20.2.0).
	/// Any manual changes will be overwritten when the code is re-generated.
	/// </summary>
	public class TestCaseVerifyReqLinkSemanticViewDataService : EntityAndRevisionViewDataServiceBase<TestCaseVerifyReqLinkSemanticViewData, TestCaseVerifyReqRshp, TestCaseVerifyReqRshpRevision>
	{
		/// <summary>
		/// Copies property values from the entity to the view data instance
		/// that will be returned to the client.
		/// </summary>
		/// <param name="session">Current session reference.</param>
		/// <param name="resultViewData">The resulting view data.</param>
		/// <param name="parentEntity">The parent entity of source entity.</param>
		/// <param name="sourceEntity">The entity to copy values from.</param>
		/// <param name="entityType">The type of source entity.</param>
		/// <param name="depth">Recursion depth when recursively copying child entities.</param>
		/// <param name="filter">Specify which child entities to include.</param>
		protected override void CopyFromEntity(RiaSession session, TestCaseVerifyReqLinkSemanticViewData resultViewData, object parentEntity, TestCaseVerifyReqRshp sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// With a source entity, all fields come from the relationship. Without one, only the
			// owner is set, taken from the parent, so a new link knows its test case.
			if (sourceEntity != null)
			{
			resultViewData.Name = sourceEntity.Instance.Name;
			if (sourceEntity.Instance.StereoType != null)
			{
			resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
			resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
			}
			if (sourceEntity.Instance.ServerElement != null)
			{
			resultViewData.ServerElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement);
			}
			if (sourceEntity.SourceTestCase != null)
			{
			resultViewData.SourceTestCaseId = EntityService.GetEntityId(session, sourceEntity.SourceTestCase);
			}
			if (sourceEntity.ParentTestCase != null)
			{
			// Only a link whose owning test case is set gets an owner id; a link created under
			// another element keeps none.
			resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentTestCase);
			}
			}
			else if (parentEntity != null)
			{
			resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		/// <summary>
		/// Copies property values from the provided view data instance to the provided target entity instance.
		/// The target entity is also saved (if it is a new entity an ID will be assigned).
		/// </summary>
		/// <param name="session">Current session reference.</param>
		/// <param name="targetEntity">The target entity to update.</param>
		/// <param name="sourceViewData">View data provided by view.</param>
		protected override void CopyToEntity(RiaSession session, TestCaseVerifyReqRshp targetEntity, TestCaseVerifyReqLinkSemanticViewData sourceViewData)
		{
			// Query-only view data is never written back, and the entity is not saved.
			if (sourceViewData.IsQueryOnly)
			{
			return;
			}
			targetEntity.Instance.Name = sourceViewData.Name;
			// Both references are always overwritten from the ids in the view data, even when
			// those ids are unchanged.
			targetEntity.SourceTestCase = EntityService.QueryEntity<TestCase>(session, sourceViewData.SourceTestCaseId);
			targetEntity.Instance.ServerElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ServerElementId);
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Creates a new entity below the provided parent entity and assigns
		/// the default stereotype.
		/// </summary>
		/// <param name="session">Current session reference.</param>
		/// <param name="parentEntity">The parent entity to use when creating entity.</param>
		/// <param name="sourceViewData">View data provided by view.</param>
		/// <returns>Resulting object instance.</returns>
		protected override TestCaseVerifyReqRshp CreateEntity(RiaSession session, object parentEntity, TestCaseVerifyReqLinkSemanticViewData sourceViewData)
		{
			var target = CreateEntity(session, parentEntity);
			// Every new link gets the global "TestCaseVerifyReqRshp" stereotype.
			target.StereoType = session.GetGlobalStereoTypeByName("TestCaseVerifyReqRshp");
			return target;
		}

		/// <summary>
		/// Creates a new entity below the provided parent entity.
		/// </summary>
		/// <param name="session">Current session reference.</param>
		/// <param name="parentEntity">The parent entity to use when creating entity.</param>
		/// <returns>Resulting object instance.</returns>
		protected override TestCaseVerifyReqRshp CreateEntity(RiaSession session, object parentEntity)
		{
			TestCaseVerifyReqRshp target = null;
			// A test case parent is checked before the general IElement case, so the link is
			// attached through ParentTestCase rather than Instance.Parent.
			if (parentEntity is TestCase) {
			var parent = (TestCase)parentEntity;
			target = new TestCaseVerifyReqRshp(session);
			target.ParentTestCase = parent;
			}
			else if (parentEntity is IElement) {
			var parent = (IElement)parentEntity;
			target = new TestCaseVerifyReqRshp(session);
			target.Instance.Parent = parent;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
			target = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return target;
		}

		/// <summary>
		/// Copies property values from the revision entity to the view data instance
		/// that will be returned to the client.
		/// </summary>
		/// <param name="session">Current session reference.</param>
		/// <param name="resultViewData">The resulting view data.</param>
		/// <param name="parentEntity">The parent entity of source entity.</param>
		/// <param name="sourceEntity">The entity to copy values from.</param>
		/// <param name="depth">Recursion depth when recursively copying revision entities.</param>
		/// <param name="filter">Specify which child entities to include.</param>
		protected override void CopyFromEntityRevision(RiaSession session, TestCaseVerifyReqLinkSemanticViewData resultViewData, object parentEntity, TestCaseVerifyReqRshpRevision sourceEntity, int depth, IEnumerable<Filter> filter)
		{
			// Unlike the live copy, a revision never sets OwnerEntityId, even when a parent is
			// given.
			if (sourceEntity != null)
			{
			resultViewData.Name = sourceEntity.Instance.Name;
			if (sourceEntity.Instance.StereoType != null)
			{
			resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
			resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
			}
			if (sourceEntity.Instance.ServerElement != null)
			{
			resultViewData.ServerElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement);
			}
			if (sourceEntity.SourceTestCase != null)
			{
			resultViewData.SourceTestCaseId = EntityService.GetEntityId(session, sourceEntity.SourceTestCase);
			}
			}
		}
	}
}
