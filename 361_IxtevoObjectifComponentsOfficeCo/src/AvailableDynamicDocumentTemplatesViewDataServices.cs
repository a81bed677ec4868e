/*
 * Maps a document template's assignment to a stereotype, and the elements that carry such
 * assignments, between persistent entities and the view data sent to clients.
 * AvailableDynamicDocumentTemplateViewDataService copies one assignment in both directions and,
 * when saving, resolves its directory product and document template by id.
 * ElementWithDynamicDocumentTemplatesViewDataService looks up every template available for an
 * element's stereotype. It hands those templates to ViewDataServiceFactory, which builds the
 * nested AvailableDynamicDocumentTemplateViewData collection.
 * ElementsWithDynamicDocumentTemplatesViewDataService and
 * DynamicDocumentTemplateRequestViewDataService draw on no source entities of their own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDataServices {
	public class AvailableDynamicDocumentTemplateViewDataService : EntityViewDataServiceBase<AvailableDynamicDocumentTemplateViewData, AvailableDocumentTemplateForStereotype> {
		/// <summary>
		/// Each reference's id and name are copied only when that reference is set, so fields for
		/// unset references keep their defaults. OwnerEntityId is the id of the assignment's
		/// ContextElementConfiguration. Without a source entity, OwnerEntityId comes from the
		/// parent instead.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, AvailableDynamicDocumentTemplateViewData resultViewData, object parentEntity, AvailableDocumentTemplateForStereotype sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
			if (sourceEntity != null) {
				if (sourceEntity.TargetDirectoryProduct != null) {
					resultViewData.TargetDirectoryProductId = EntityService.GetEntityId(session, sourceEntity.TargetDirectoryProduct);
					resultViewData.TargetDirectoryProductName = sourceEntity.TargetDirectoryProduct.Name;
				}
				if (sourceEntity.DocumentTemplate != null) {
					resultViewData.DocumentTemplateId = EntityService.GetEntityId(session, sourceEntity.DocumentTemplate);
					resultViewData.DocumentTemplateName = sourceEntity.DocumentTemplate.Name;
				}
				if (sourceEntity.StereoType != null) {
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}
				if (sourceEntity.ContextElementConfiguration != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ContextElementConfiguration);
				}
			} else {
				if (parentEntity != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}
		}

		/// <summary>
		/// Both references go through the same three-way comparison between the id already on the
		/// entity and the id in the view data.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, AvailableDocumentTemplateForStereotype targetEntity, AvailableDynamicDocumentTemplateViewData sourceViewData) {
			EntityId targetDirectoryProductId = targetEntity.TargetDirectoryProduct == null ? null : EntityService.GetEntityId(session, targetEntity.TargetDirectoryProduct);
			// A null id in the view data clears the reference.
			if (sourceViewData.TargetDirectoryProductId == null) {
				targetEntity.TargetDirectoryProduct = null;
			} else if (!sourceViewData.TargetDirectoryProductId.EqualsIgnoreVersion(targetDirectoryProductId)) {
				targetEntity.TargetDirectoryProduct = EntityService.QueryEntity<DirectoryProduct>(session, sourceViewData.TargetDirectoryProductId);
			} else if (targetDirectoryProductId == sourceViewData.TargetDirectoryProductId) {
				targetEntity.TargetDirectoryProduct.Name = sourceViewData.TargetDirectoryProductName;
				session.SaveOrUpdate(targetEntity.TargetDirectoryProduct);
			} else {
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}

			// A conflict thrown in this second check comes after the directory product has already
			// been reassigned or saved above.
			EntityId documentTemplateId = targetEntity.DocumentTemplate == null ? null : EntityService.GetEntityId(session, targetEntity.DocumentTemplate);
			if (sourceViewData.DocumentTemplateId == null) {
				targetEntity.DocumentTemplate = null;
			} else if (!sourceViewData.DocumentTemplateId.EqualsIgnoreVersion(documentTemplateId)) {
				targetEntity.DocumentTemplate = EntityService.QueryEntity<DocumentTemplate>(session, sourceViewData.DocumentTemplateId);
			} else if (documentTemplateId == sourceViewData.DocumentTemplateId) {
				targetEntity.DocumentTemplate.Name = sourceViewData.DocumentTemplateName;
				session.SaveOrUpdate(targetEntity.DocumentTemplate);
			} else {
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}
			// The assignment itself is saved only when neither reference check threw.
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Only a ContextElementConfiguration parent yields a new assignment, which is linked to
		/// that configuration. A wrapper parent is unwrapped through GetInstance and tried again,
		/// and any other parent type returns null.
		/// </summary>
		protected override AvailableDocumentTemplateForStereotype CreateEntity(RiaSession session, object parentEntity) {
			AvailableDocumentTemplateForStereotype entity = null;

			if (parentEntity is ContextElementConfiguration) {
				ContextElementConfiguration contextElementConfiguration = (ContextElementConfiguration)parentEntity;
				entity = new AvailableDocumentTemplateForStereotype();
				entity.ContextElementConfiguration = contextElementConfiguration;
			} else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return entity;
		}
	}

	/// <summary>
	/// Exposes one element together with the document templates its stereotype makes available.
	/// </summary>
	public class ElementWithDynamicDocumentTemplatesViewDataService : EntityViewDataServiceBase<ElementWithDynamicDocumentTemplatesViewData, IElement> {

		protected override void CopyFromEntity(RiaSession session, ElementWithDynamicDocumentTemplatesViewData resultViewData, object parentEntity, IElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
			int childDepth = Math.Max(0, depth - 1);
			IEnumerable<AvailableDocumentTemplateForStereotype> availableDocumentTemplatesForStereotype = new List<AvailableDocumentTemplateForStereotype>();
			if (sourceEntity != null) {
				// The templates are resolved against the element's context, which comes from the
				// session.
				IElement context = session.GetContext(sourceEntity);
				availableDocumentTemplatesForStereotype = sourceEntity.StereoType.GetAllAvailableDocumentTemplatesForStereotype(session, context, null);
			}
			if (sourceEntity != null) {
				// Grand-child counts are fetched only at the top level of a query, which is depth
				// 1.
				if (depth == 1) {
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, entityId);
				}
				if (sourceEntity.Owner != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			} else {
				if (parentEntity != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}
			// This step runs whether or not an element was given; without one, the templates
			// passed on are an empty list.
			resultViewData.AvailableDynamicDocumentTemplates = ViewDataServiceFactory.QueryViewDataCollection<AvailableDynamicDocumentTemplateViewData>(session, availableDocumentTemplatesForStereotype, depth, filter);
		}

		/// <summary>
		/// Only the element is saved. Nothing from the view data, the template list included, is
		/// written back.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, IElement targetEntity, ElementWithDynamicDocumentTemplatesViewData sourceViewData) {
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// A new element is added to an IElement parent's owned elements. A wrapper parent is
		/// unwrapped and retried, and any other parent gives null.
		/// </summary>
		protected override IElement CreateEntity(RiaSession session, object parentEntity) {
			IElement entity = null;

			if (parentEntity is IElement) {
				IElement parent = (IElement)parentEntity;
				entity = new IElement();
				parent.AddItemToOwnedElements(entity);
			} else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
				entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return entity;
		}
	}

	/// <summary>
	/// Fills ElementsWithDocumentTemplates by passing a newly created list of elements to
	/// ViewDataServiceFactory.
	/// </summary>
	public class ElementsWithDynamicDocumentTemplatesViewDataService : EntityViewDataServiceBase<ElementsWithDynamicDocumentTemplatesViewData, object> {
		protected override void CopyFromEntity(RiaSession session, ElementsWithDynamicDocumentTemplatesViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
			int childDepth = Math.Max(0, depth - 1);
			IEnumerable<IElement> elementWithDocumentTemplate = new List<IElement>();
			resultViewData.ElementsWithDocumentTemplates = ViewDataServiceFactory.QueryViewDataCollection<ElementWithDynamicDocumentTemplatesViewData>(session, elementWithDocumentTemplate, depth, filter);
		}
	}

	/// <summary>
	/// Leaves its view data as the base class provides it.
	/// </summary>
	public class DynamicDocumentTemplateRequestViewDataService : EntityViewDataServiceBase<DynamicDocumentTemplateRequestViewData, object> {
		protected override void CopyFromEntity(RiaSession session, DynamicDocumentTemplateRequestViewData resultViewData, object parentEntity, object sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) { }
	}
}
