namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
	using System;
	using System.Collections.Generic;

	using Ixtevo.RiaFramework.RiaFilter;

	using Ixtevo.RiaFramework;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaViewData;

	using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

	using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;

	using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

	using Ixtevo.Objectif.Components.EntityComponent.Entities;

	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;

	using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions;

	using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;

	using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;



	/// <summary>
	/// Service class for ActivityFinalNodeSimpleViewData ViewDatas
	/// </summary>
	public class ActivityFinalNodeSimpleViewDataService : EntityAndRevisionViewDataServiceBase<ActivityFinalNodeSimpleViewData, ActivityFinalNode, ActivityFinalNodeRevision>
	{
		/// <summary>
		/// Copies from entity.
		/// </summary>
		/// <param name="session">The Session.</param>
		/// <param name="resultViewData">The view data to copy into.</param>
		/// <param name="parentEntity">The parent entity of the entitiy or null if no parent is available.</param>
		/// <param name="sourceEntity">The entity to copy from.</param>
		/// <param name="entityType">Type of Entity to copy from.</param>
		/// <param name="depth">Maximal depth of the created view data. The view data will be not (!) created and ignored if the depth is lesser than zero. 0 Implies that the ViewData will be setup with the base properties.</param>
		/// <param name="filter">List of filters. A filter can prevent data from copying (ods).</param>
		protected override void CopyFromEntity(RiaSession session,
                                           ActivityFinalNodeSimpleViewData resultViewData,
                                           object parentEntity,
                                           ActivityFinalNode sourceEntity,
                                           Type entityType,
                                           int depth,
                                           IEnumerable<Filter> filter)
		{
			// When there is no source node, only the owner is filled, from the parent. Layout and
			// stereotype fields keep whatever values the view data already had. When there is a
			// source node, the parent is never consulted, even if the node has no diagram.
			if (sourceEntity != null)
			{
				// Copy values from entity
				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				// Instance is dereferenced without a check, so a non-null wrapper must always
				// carry a non-null Instance or this throws. The layout fields are independent
				// plain assignments, and their order has no effect.
				resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;
				// Copy from relation: ElementSimple
				if (sourceEntity.Instance.StereoType != null)
				{
					// The stereotype block runs only for a non-null stereotype. If it is null,
					// StereoTypeId and StereoTypeName are not cleared and keep any earlier values,
					// so a reused view data can show a stale stereotype.
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType );
					// The name is read straight from the stereotype, not through the session, so
					// it reflects the loaded object and not a fresh lookup.
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name ;
				}
				// The owner most properly is set in the CreateViewData or CreateViewDatas method. But a can be set here too!
				if (sourceEntity.ActivityDiagram != null)
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session , sourceEntity.ActivityDiagram);
			}
			else if (parentEntity != null)
			{
				// The parent is passed as a plain object, so its id is looked up through the
				// session just like the diagram's. A null parent with a null source leaves the
				// view data entirely unchanged.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}

		}

		/// <summary>
		/// Copies from entity revision.
		/// </summary>
		/// <param name="session">The Session.</param>
		/// <param name="resultViewData">The view data to copy into.</param>
		/// <param name="parentEntity">The parent entity of the entitiy or null if no parent is available.</param>
		/// <param name="sourceEntity">The entity to copy from.</param>
		/// <param name="depth">Maximal depth of the created view data. The view data will be not (!) created and ignored if the depth is lesser than zero. 0 Implies that the ViewData will be setup with the base properties.</param>
		/// <param name="filter">List of filters. A filter can prevent data from copying (ods).</param>
		protected override void CopyFromEntityRevision(RiaSession session,
		                                           ActivityFinalNodeSimpleViewData resultViewData,
		                                           object parentEntity,
		                                           ActivityFinalNodeRevision sourceEntity,
		                                           int depth,
		                                           IEnumerable<Filter> filter)
		{
			// Revision copies never set OwnerEntityId, and they ignore parentEntity, so the owner
			// must come from the caller. A null revision leaves the view data unchanged.
			if (sourceEntity != null)
			{
				// Copy values from entity
				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				// The same unchecked Instance rule holds for revisions. The fields copied match
				// the entity path one for one, so a field added to one path belongs in the other
				// as well.
				resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;
				// Copy from relation: ElementSimple
				if (sourceEntity.Instance.StereoType != null)
				{
					// The id is resolved through the session even for a revision's stereotype. The
					// same null rule applies: a missing stereotype leaves both fields as they
					// were.
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType );
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name ;
				}
			}
		}

	}

	/// <summary>
	/// Service class for ActivityForkJoinNodeSimpleViewData ViewDatas
	/// </summary>
	public class ActivityForkJoinNodeSimpleViewDataService : EntityAndRevisionViewDataServiceBase<ActivityForkJoinNodeSimpleViewData, ActivityForkJoinNode, ActivityForkJoinNodeRevision>
	{
		/// <summary>
		/// Copies from entity.
		/// </summary>
		/// <param name="session">The Session.</param>
		/// <param name="resultViewData">The view data to copy into.</param>
		/// <param name="parentEntity">The parent entity of the entitiy or null if no parent is available.</param>
		/// <param name="sourceEntity">The entity to copy from.</param>
		/// <param name="entityType">Type of Entity to copy from.</param>
		/// <param name="depth">Maximal depth of the created view data. The view data will be not (!) created and ignored if the depth is lesser than zero. 0 Implies that the ViewData will be setup with the base properties.</param>
		/// <param name="filter">List of filters. A filter can prevent data from copying (ods).</param>
		protected override void CopyFromEntity(RiaSession session,
                                           ActivityForkJoinNodeSimpleViewData resultViewData,
                                           object parentEntity,
                                           ActivityForkJoinNode sourceEntity,
                                           Type entityType,
                                           int depth,
                                           IEnumerable<Filter> filter)
		{
			// Same rule as the other node kinds: the parent is used for the owner only when the
			// fork/join node itself is null. Otherwise only the diagram can set the owner, and a
			// node without a diagram keeps the caller's owner.
			if (sourceEntity != null)
			{
				// Copy values from entity
				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				// A non-null node must carry a non-null Instance, because it is read unchecked
				// here.
				resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;
				// Copy from relation: ElementSimple
				if (sourceEntity.Instance.StereoType != null)
				{
					// A null stereotype leaves StereoTypeId and StereoTypeName as they were rather
					// than resetting them.
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType );
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name ;
				}
				// The owner most properly is set in the CreateViewData or CreateViewDatas method. But a can be set here too!
				if (sourceEntity.ActivityDiagram != null)
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session , sourceEntity.ActivityDiagram);
			}
			else if (parentEntity != null)
			{
				// Reached only for a null node with a non-null parent. Both null leaves the record
				// untouched.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}

		}

		/// <summary>
		/// Copies from entity revision.
		/// </summary>
		/// <param name="session">The Session.</param>
		/// <param name="resultViewData">The view data to copy into.</param>
		/// <param name="parentEntity">The parent entity of the entitiy or null if no parent is available.</param>
		/// <param name="sourceEntity">The entity to copy from.</param>
		/// <param name="depth">Maximal depth of the created view data. The view data will be not (!) created and ignored if the depth is lesser than zero. 0 Implies that the ViewData will be setup with the base properties.</param>
		/// <param name="filter">List of filters. A filter can prevent data from copying (ods).</param>
		protected override void CopyFromEntityRevision(RiaSession session,
		                                           ActivityForkJoinNodeSimpleViewData resultViewData,
		                                           object parentEntity,
		                                           ActivityForkJoinNodeRevision sourceEntity,
		                                           int depth,
		                                           IEnumerable<Filter> filter)
		{
			// A fork/join revision never touches OwnerEntityId or uses the parent. A null revision
			// changes nothing.
			if (sourceEntity != null)
			{
				// Copy values from entity
				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				// A non-null revision must carry a non-null Instance. The fields copied mirror the
				// entity path.
				resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;
				// Copy from relation: ElementSimple
				if (sourceEntity.Instance.StereoType != null)
				{
					// The id and name are set together or not at all. A null stereotype leaves the
					// previous pair in place.
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType );
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name ;
				}
			}
		}

	}

	/// <summary>
	/// Service class for ActivityDecisionNodeSimpleViewData ViewDatas
	/// </summary>
	public class ActivityDecisionNodeSimpleViewDataService : EntityAndRevisionViewDataServiceBase<ActivityDecisionNodeSimpleViewData, ActivityDecisionNode, ActivityDecisionNodeRevision>
	{
		/// <summary>
		/// Copies from entity.
		/// </summary>
		/// <param name="session">The Session.</param>
		/// <param name="resultViewData">The view data to copy into.</param>
		/// <param name="parentEntity">The parent entity of the entitiy or null if no parent is available.</param>
		/// <param name="sourceEntity">The entity to copy from.</param>
		/// <param name="entityType">Type of Entity to copy from.</param>
		/// <param name="depth">Maximal depth of the created view data. The view data will be not (!) created and ignored if the depth is lesser than zero. 0 Implies that the ViewData will be setup with the base properties.</param>
		/// <param name="filter">List of filters. A filter can prevent data from copying (ods).</param>
		protected override void CopyFromEntity(RiaSession session,
                                           ActivityDecisionNodeSimpleViewData resultViewData,
                                           object parentEntity,
                                           ActivityDecisionNode sourceEntity,
                                           Type entityType,
                                           int depth,
                                           IEnumerable<Filter> filter)
		{
			// For decision nodes, the parent sets the owner only when the node is null. A node
			// whose diagram is null keeps whatever owner the caller set.
			if (sourceEntity != null)
			{
				// Copy values from entity
				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				// Instance must be non-null whenever the node is, because it is read without a
				// check.
				resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;
				// Copy from relation: ElementSimple
				if (sourceEntity.Instance.StereoType != null)
				{
					// A null stereotype skips both fields, so earlier values survive.
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType );
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name ;
				}
				// The owner most properly is set in the CreateViewData or CreateViewDatas method. But a can be set here too!
				if (sourceEntity.ActivityDiagram != null)
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session , sourceEntity.ActivityDiagram);
			}
			else if (parentEntity != null)
			{
				// The parent is only looked up when there is no source node. With both null,
				// nothing is written.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}

		}

		/// <summary>
		/// Copies from entity revision.
		/// </summary>
		/// <param name="session">The Session.</param>
		/// <param name="resultViewData">The view data to copy into.</param>
		/// <param name="parentEntity">The parent entity of the entitiy or null if no parent is available.</param>
		/// <param name="sourceEntity">The entity to copy from.</param>
		/// <param name="depth">Maximal depth of the created view data. The view data will be not (!) created and ignored if the depth is lesser than zero. 0 Implies that the ViewData will be setup with the base properties.</param>
		/// <param name="filter">List of filters. A filter can prevent data from copying (ods).</param>
		protected override void CopyFromEntityRevision(RiaSession session,
		                                           ActivityDecisionNodeSimpleViewData resultViewData,
		                                           object parentEntity,
		                                           ActivityDecisionNodeRevision sourceEntity,
		                                           int depth,
		                                           IEnumerable<Filter> filter)
		{
			// A decision revision never writes the owner and ignores parentEntity. A null revision
			// leaves the view data as passed in.
			if (sourceEntity != null)
			{
				// Copy values from entity
				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				// The same unchecked Instance rule applies to the revision.
				resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;
				// Copy from relation: ElementSimple
				if (sourceEntity.Instance.StereoType != null)
				{
					// As on the entity path, the id and name are written only for a present
					// stereotype.
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType );
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name ;
				}
			}
		}

	}

	/// <summary>
	/// Service class for ActivityActionNodeSimpleViewData ViewDatas
	/// </summary>
	public class ActivityActionNodeSimpleViewDataService : EntityAndRevisionViewDataServiceBase<ActivityActionNodeSimpleViewData, ActivityActionNode, ActivityActionNodeRevision>
	{
		/// <summary>
		/// Copies from entity.
		/// </summary>
		/// <param name="session">The Session.</param>
		/// <param name="resultViewData">The view data to copy into.</param>
		/// <param name="parentEntity">The parent entity of the entitiy or null if no parent is available.</param>
		/// <param name="sourceEntity">The entity to copy from.</param>
		/// <param name="entityType">Type of Entity to copy from.</param>
		/// <param name="depth">Maximal depth of the created view data. The view data will be not (!) created and ignored if the depth is lesser than zero. 0 Implies that the ViewData will be setup with the base properties.</param>
		/// <param name="filter">List of filters. A filter can prevent data from copying (ods).</param>
		protected override void CopyFromEntity(RiaSession session,
                                           ActivityActionNodeSimpleViewData resultViewData,
                                           object parentEntity,
                                           ActivityActionNode sourceEntity,
                                           Type entityType,
                                           int depth,
                                           IEnumerable<Filter> filter)
		{
			// For action nodes, owner resolution is diagram first when the node exists, and parent
			// only when it does not. There is no fallback to the parent for a node without a
			// diagram.
			if (sourceEntity != null)
			{
				// Copy values from entity
				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				// A non-null node with a null Instance would throw here.
				resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;
				// Copy from relation: ElementSimple
				if (sourceEntity.Instance.StereoType != null)
				{
					// The stereotype fields are written only when a stereotype exists, and are
					// never cleared.
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType );
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name ;
				}
				// The owner most properly is set in the CreateViewData or CreateViewDatas method. But a can be set here too!
				if (sourceEntity.ActivityDiagram != null)
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session , sourceEntity.ActivityDiagram);
			}
			else if (parentEntity != null)
			{
				// Only reached for a null action node. A null parent as well means the record is
				// left untouched.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}

		}

		/// <summary>
		/// Copies from entity revision.
		/// </summary>
		/// <param name="session">The Session.</param>
		/// <param name="resultViewData">The view data to copy into.</param>
		/// <param name="parentEntity">The parent entity of the entitiy or null if no parent is available.</param>
		/// <param name="sourceEntity">The entity to copy from.</param>
		/// <param name="depth">Maximal depth of the created view data. The view data will be not (!) created and ignored if the depth is lesser than zero. 0 Implies that the ViewData will be setup with the base properties.</param>
		/// <param name="filter">List of filters. A filter can prevent data from copying (ods).</param>
		protected override void CopyFromEntityRevision(RiaSession session,
		                                           ActivityActionNodeSimpleViewData resultViewData,
		                                           object parentEntity,
		                                           ActivityActionNodeRevision sourceEntity,
		                                           int depth,
		                                           IEnumerable<Filter> filter)
		{
			// Action node revisions leave OwnerEntityId for the caller to set, and parentEntity is
			// not read.
			if (sourceEntity != null)
			{
				// Copy values from entity
				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				// The same unchecked Instance rule applies to revisions.
				resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;
				// Copy from relation: ElementSimple
				if (sourceEntity.Instance.StereoType != null)
				{
					// A missing stereotype keeps the earlier id and name.
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType );
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name ;
				}
			}
		}

	}

	/// <summary>
	/// Service class for ActivityObjectNodeSimpleViewData ViewDatas
	/// </summary>
	public class ActivityObjectNodeSimpleViewDataService : EntityAndRevisionViewDataServiceBase<ActivityObjectNodeSimpleViewData, ActivityObjectNode, ActivityObjectNodeRevision>
	{
		/// <summary>
		/// Copies from entity.
		/// </summary>
		/// <param name="session">The Session.</param>
		/// <param name="resultViewData">The view data to copy into.</param>
		/// <param name="parentEntity">The parent entity of the entitiy or null if no parent is available.</param>
		/// <param name="sourceEntity">The entity to copy from.</param>
		/// <param name="entityType">Type of Entity to copy from.</param>
		/// <param name="depth">Maximal depth of the created view data. The view data will be not (!) created and ignored if the depth is lesser than zero. 0 Implies that the ViewData will be setup with the base properties.</param>
		/// <param name="filter">List of filters. A filter can prevent data from copying (ods).</param>
		protected override void CopyFromEntity(RiaSession session,
                                           ActivityObjectNodeSimpleViewData resultViewData,
                                           object parentEntity,
                                           ActivityObjectNode sourceEntity,
                                           Type entityType,
                                           int depth,
                                           IEnumerable<Filter> filter)
		{
			// For object nodes, the parent fills the owner only when the node is null. A node with
			// a null diagram keeps the existing owner value.
			if (sourceEntity != null)
			{
				// Copy values from entity
				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				// Instance is read unchecked, so it must be present whenever the node is.
				resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;
				// Copy from relation: ElementSimple
				if (sourceEntity.Instance.StereoType != null)
				{
					// A null stereotype leaves StereoTypeId and StereoTypeName unchanged.
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType );
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name ;
				}
				// The owner most properly is set in the CreateViewData or CreateViewDatas method. But a can be set here too!
				if (sourceEntity.ActivityDiagram != null)
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session , sourceEntity.ActivityDiagram);
			}
			else if (parentEntity != null)
			{
				// With both the node and the parent null, no field is written.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}

		}

		/// <summary>
		/// Copies from entity revision.
		/// </summary>
		/// <param name="session">The Session.</param>
		/// <param name="resultViewData">The view data to copy into.</param>
		/// <param name="parentEntity">The parent entity of the entitiy or null if no parent is available.</param>
		/// <param name="sourceEntity">The entity to copy from.</param>
		/// <param name="depth">Maximal depth of the created view data. The view data will be not (!) created and ignored if the depth is lesser than zero. 0 Implies that the ViewData will be setup with the base properties.</param>
		/// <param name="filter">List of filters. A filter can prevent data from copying (ods).</param>
		protected override void CopyFromEntityRevision(RiaSession session,
		                                           ActivityObjectNodeSimpleViewData resultViewData,
		                                           object parentEntity,
		                                           ActivityObjectNodeRevision sourceEntity,
		                                           int depth,
		                                           IEnumerable<Filter> filter)
		{
			// An object node revision never sets the owner and does not use the parent. A null
			// revision is a no-op.
			if (sourceEntity != null)
			{
				// Copy values from entity
				resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
				// The revision Instance must likewise be non-null.
				resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
				resultViewData.Width = sourceEntity.Instance.Width;
				resultViewData.X = sourceEntity.Instance.X;
				resultViewData.Y = sourceEntity.Instance.Y;
				resultViewData.Height = sourceEntity.Instance.Height;
				// Copy from relation: ElementSimple
				if (sourceEntity.Instance.StereoType != null)
				{
					// Only a present stereotype overwrites the id and name pair.
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType );
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name ;
				}
			}
		}

	}
} 
