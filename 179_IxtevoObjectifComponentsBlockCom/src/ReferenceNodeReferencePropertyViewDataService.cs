/*
 * Maps reference properties, live or as revisions, to the view data used by a reference node.
 * Reading copies cardinality, name, the stereotype and the type as id plus name, and builds nested
 * initial value view data from the filtered InitialValueProperties collection through
 * ViewDataServiceFactory. Writing copies back only cardinality, name and stereotype, and does
 * nothing at all when the view data is marked query-only. CreateEntity attaches a new property to
 * a block or to another element parent.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices {

	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
	using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
	using vd = Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
	using System;
	using System.Collections.Generic;

	public class ReferenceNodeReferencePropertyViewDataService : EntityAndRevisionViewDataServiceBase<vd.ReferenceNodeReferencePropertyViewData, ReferenceProperty, ReferencePropertyRevision> {

		protected override void CopyFromEntity(RiaSession session, vd.ReferenceNodeReferencePropertyViewData resultViewData, object parentEntity, ReferenceProperty sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {

			IEnumerable<InitialValueProperty> initialValuePropertyCollection = new List<InitialValueProperty>();

			if (sourceEntity != null) {
				// GetItems receives the collection, its property name and the filter together.
				initialValuePropertyCollection = GetItems<InitialValueProperty>(session, sourceEntity.InitialValueProperties, "InitialValueProperties", filter);
			}

			if (sourceEntity != null) {
				GrandChildCounts grandChildCounts = null;
				// Grand child counts are fetched only at depth 1 and handed to the initial value
				// query; at other depths null is passed.
				if (depth == 1) {
					EntityId currentEntityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, currentEntityId);
				}
				resultViewData.Cardinality = sourceEntity.Cardinality;
				resultViewData.Name = sourceEntity.Instance.Name;

				if (sourceEntity.Instance.StereoType != null) {
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}

				// Type supplies both its id and its Instance name. With no type, both stay as they
				// were.
				if (sourceEntity.Type != null) {
					resultViewData.TypeId = EntityService.GetEntityId(session, sourceEntity.Type);
					resultViewData.TypeName = sourceEntity.Type.Instance.Name;
				}

				// Initial values are queried at the same depth as the property itself, not one
				// level less.
				resultViewData.InitialValueProperties = ViewDataServiceFactory.QueryViewDataCollection<vd.InitialValuePropertyViewData>(session, initialValuePropertyCollection, depth, filter, grandChildCounts);

				if (sourceEntity.Block != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Block);
				}

			} else {
				// set the parent if exists
				if (parentEntity != null) {
					// With no entity, the parent's id is used as the owner id.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}
		}

		protected override void CopyToEntity(RiaSession session, ReferenceProperty targetEntity, vd.ReferenceNodeReferencePropertyViewData sourceViewData) {

			// Query-only view data is never written back, so no stereotype default is applied and
			// nothing is saved.
			if (sourceViewData.IsQueryOnly) {
				return;
			}

			if (sourceViewData.StereoTypeId == null) {
				// A missing stereotype defaults to the global ReferenceProperty stereotype, and
				// the id is stored back on the view data.
				sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("ReferenceProperty"));
			}

			// Type, initial values and owner are read on the query side but not written here, so
			// changing them in view data has no effect on save.
			targetEntity.Cardinality = sourceViewData.Cardinality;
			targetEntity.Instance.Name = sourceViewData.Name;
			targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Creates a property under the parent: a block owns it directly, another element becomes
		/// its instance parent, and a wrapper is unwrapped and passed back to this method. Other
		/// parent types yield null, and a null parent fails on GetType.
		/// </summary>
		protected override ReferenceProperty CreateEntity(RiaSession session, object parentEntity) {

			//ReferenceProperty entity
			ReferenceProperty res = null;

			// Block is tested before IElement, so a parent that matches both takes the block
			// branch.
			if (parentEntity is Block) {
				Block parent = (Block)parentEntity;
				res = new ReferenceProperty(session);
				res.Block = parent;
			}

			else if (parentEntity is IElement) {
				IElement parent = (IElement)parentEntity;
				res = new ReferenceProperty(session);
				res.Instance.Parent = parent;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
				// The unwrapped instance is passed back through CreateEntity, so a wrapped block
				// or element is handled like the bare entity.
				res = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}

			return res;
		}

		/// <summary>
		/// Revision variant of CopyFromEntity: it maps the same fields and nested initial values,
		/// but sets no owner, and a null revision leaves the view data untouched.
		/// </summary>
		protected override void CopyFromEntityRevision(RiaSession session, vd.ReferenceNodeReferencePropertyViewData resultViewData, object parentEntity, ReferencePropertyRevision sourceEntity, int depth, IEnumerable<Filter> filter) {

			IEnumerable<InitialValuePropertyRevision> initialValuePropertyCollection = new List<InitialValuePropertyRevision>();

			if (sourceEntity != null) {
				initialValuePropertyCollection = GetItems<InitialValuePropertyRevision>(session, sourceEntity.InitialValueProperties, "InitialValueProperties", filter);
			}

			if (sourceEntity != null) {
				GrandChildCounts grandChildCounts = null;
				if (depth == 1) {
					EntityId currentEntityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, currentEntityId);
				}
				resultViewData.Cardinality = sourceEntity.Cardinality;
				resultViewData.Name = sourceEntity.Instance.Name;

				if (sourceEntity.Instance.StereoType != null) {
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}

				if (sourceEntity.Type != null) {
					resultViewData.TypeId = EntityService.GetEntityId(session, sourceEntity.Type);
					resultViewData.TypeName = sourceEntity.Type.Instance.Name;
				}

				resultViewData.InitialValueProperties = ViewDataServiceFactory.QueryViewDataCollection<vd.InitialValuePropertyViewData>(session, initialValuePropertyCollection, depth, filter, grandChildCounts);
			}
		}
	}
}
