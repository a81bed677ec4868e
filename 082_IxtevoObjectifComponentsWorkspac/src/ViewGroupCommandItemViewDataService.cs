/*
 * Converts command items that wrap an element with a position and stereotype into view data and
 * back, creates such items under a parent, and supplies child command items as extension entries
 * for one view group view data type. Reading copies fields from both the wrapper and its Instance,
 * setting each reference as an id and name pair only when it exists. Writing fills any missing
 * position and stereotype ids from the entity, reloads every reference by id, then settles
 * ElementPosition with a version-aware comparison before saving. Creation with view data builds on
 * the two-argument CreateEntity, which picks the link by parent type and unwraps
 * IDomainEntityWrapper parents by recursing on their instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;


using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
	/// <summary>
	/// Handles ViewGroupCommandItemViewData
	/// </summary>
	[Ixtevo.RiaFramework.RiaServices.EntityViewDataAttribute(
		ViewDataType = typeof(Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupCommandItemViewData),
		EntityType = typeof(Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupCommandItem)
	)]
	public class ViewGroupCommandItemViewDataService : EntityViewDataServiceBase<ViewGroupCommandItemViewData, ViewGroupCommandItem>
	{
		#region Copy from entity

		/// <summary>
		/// Copy CommandTypeFullName
		/// </summary>
		/// <param name="session">The session</param>
		/// <param name="resultViewData">The result view data</param>
		/// <param name="sourceEntity">The source entity</param>
		protected override void CopyFromEntity(RiaSession session, ViewGroupCommandItemViewData resultViewData, object parentEntity, ViewGroupCommandItem sourceEntity, Type entityType, int depth, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
		{
            // The values in this block only flow out to the view data; CopyToEntity never writes
            // StereoTypeHierarchy or the context stereotype fields back.
            if (sourceEntity != null)
            {

				// Copy read-only fields						
				if (sourceEntity.Instance.StereoType != null)
				{
	                // The hierarchy is computed through the session from the instance's
	                // stereotype, so it is only filled when a stereotype is set.
	                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
				}
                // ContextStereoType is read through ReferencedForm, so both must be non-null;
                // otherwise the two context fields keep their defaults.
                if (sourceEntity.ReferencedForm != null && sourceEntity.ReferencedForm.ContextStereoType != null)
                {
                    resultViewData.ReferencedFormContextStereoTypeId = EntityService.GetEntityId(session, sourceEntity.ReferencedForm.ContextStereoType);
                    resultViewData.ReferencedFormContextStereoTypeName = sourceEntity.ReferencedForm.ContextStereoType.Name;
                }
            }

			// Copy normal fields
			if (sourceEntity != null)
			{
				resultViewData.CommandTypeFullName = sourceEntity.CommandTypeFullName;
				// Name comes from the wrapped Instance, and CopyToEntity writes it back to
				// Instance.Name, so both directions use the same property.
				resultViewData.Name = sourceEntity.Instance.Name;
				resultViewData.Icon = sourceEntity.Icon;
				resultViewData.StereotypeOfDynamicHierarchicalQuery = sourceEntity.StereotypeOfDynamicHierarchicalQuery;
				resultViewData.StereotypeOfDynamicDocumentTemplate = sourceEntity.StereotypeOfDynamicDocumentTemplate;

                // Reference to CommandContextElement
                if (sourceEntity.CommandContextElement != null)
                {
                    // When a reference is null its id stays at the default, and CopyToEntity later
                    // passes that id straight to QueryEntity for the same property.
                    resultViewData.CommandContextElementId = EntityService.GetEntityId(session, sourceEntity.CommandContextElement);
                    resultViewData.CommandContextElementName = sourceEntity.CommandContextElement.Name;
                }

                // Reference to Extension
                if (sourceEntity.Extension != null)
                {
                    resultViewData.ExtensionId = EntityService.GetEntityId(session, sourceEntity.Extension);
                    resultViewData.ExtensionName = sourceEntity.Extension.Name;
                }

                // Reference to ConfigurableAiAssistant
                if (sourceEntity.ConfigurableAiAssistant != null)
                {
                    resultViewData.ConfigurableAiAssistantId = EntityService.GetEntityId(session, sourceEntity.ConfigurableAiAssistant);
                    resultViewData.ConfigurableAiAssistantName = sourceEntity.ConfigurableAiAssistant.Name;
                }

                // Reference to DynamicDocumentTemplate
                if (sourceEntity.DynamicDocumentTemplate != null)
                {
                    resultViewData.DynamicDocumentTemplateId = EntityService.GetEntityId(session, sourceEntity.DynamicDocumentTemplate);
                    resultViewData.DynamicDocumentTemplateName = sourceEntity.DynamicDocumentTemplate.Name;
                }

				// Optional reference to ElementPosition
				if (sourceEntity.Instance.ElementPosition != null)
				{
					// Position is only filled when a position entity exists; otherwise the default
					// value goes into CopyToEntity, where it is clamped to at least 0.
					resultViewData.ElementPositionId = EntityService.GetEntityId(session, sourceEntity.Instance.ElementPosition);
					resultViewData.Position = sourceEntity.Instance.ElementPosition.Position;
				}

                // Optional reference to StereoType
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
			
				// Reference to DynamicHierarchicalQuery
				if (sourceEntity.DynamicHierarchicalQuery != null)
				{
					resultViewData.DynamicHierarchicalQueryId = EntityService.GetEntityId(session, sourceEntity.DynamicHierarchicalQuery);
					resultViewData.DynamicHierarchicalQueryName = sourceEntity.DynamicHierarchicalQuery.Name;
				}
			
				// Reference to ReferencedForm
				if (sourceEntity.ReferencedForm != null)
				{
					// The form's execution kind is copied with its id and name, and only read
					// here; CopyToEntity sets ReferencedForm from the id alone.
					resultViewData.ReferencedFormFormExecutionKind = sourceEntity.ReferencedForm.FormExecutionKind;
					resultViewData.ReferencedFormId = EntityService.GetEntityId(session, sourceEntity.ReferencedForm);
					resultViewData.ReferencedFormName = sourceEntity.ReferencedForm.Name;
				}

				// Ownership
				if (sourceEntity.ParentViewGroup != null)
				{
					// Only ParentViewGroup sets the owner, so an item created under an element
					// parent, where ParentViewGroup is not set, gets no OwnerEntityId from this
					// branch.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentViewGroup);
				}
			}
			else
			{
				// There is an existing owner entity but no existing data.
				// This happens when data is created new with command
				if(parentEntity != null)
				{					
					// With no entity yet, the owner id comes from the parent the new data is being
					// created under.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
			}
		}

        #endregion

		#region Copy to entity
				
		/// <summary>
		/// Steps run in this order: create a position if none exists, fill missing ids from the
		/// entity, copy scalars and reload references, reconcile ElementPosition, then save.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, ViewGroupCommandItem targetEntity, ViewGroupCommandItemViewData sourceViewData)
		{
            // Set position to unconnected entity if it hasn't yet been set
			if (targetEntity.Instance.ElementPosition == null)
			{
				// Target entity needs to have an id before maintaining ReplaceableOwnedRelationship
				if (targetEntity.IsEntityTransient)
				{
					// An entity that is already persisted skips this save and is only saved at the
					// end of the method.
					session.SaveOrUpdate(targetEntity);
				}

				// A negative position is clamped, so -3 becomes 0 while 2 stays 2; this only runs
				// when the instance had no position.
				targetEntity.Instance.SetPosition(Math.Max(0, sourceViewData.Position));
			}

            // Without this, a view data with no position id would hit the first branch below and
            // set the position just created back to null.
            if (sourceViewData.ElementPositionId == null) { sourceViewData.ElementPositionId = EntityService.GetEntityId(session, targetEntity.Instance.ElementPosition); }
            // Filling the id from the entity keeps the current stereotype when the view data
            // carries none, instead of the query below receiving a null id.
            if (sourceViewData.StereoTypeId == null) { sourceViewData.StereoTypeId = EntityService.GetEntityId(session, targetEntity.Instance.StereoType); }

			targetEntity.CommandTypeFullName = sourceViewData.CommandTypeFullName;
			targetEntity.Instance.Name = sourceViewData.Name;
			// References are replaced by querying their id every time, so the view data must hold
			// the id of each reference it means to keep.
			targetEntity.ReferencedForm = EntityService.QueryEntity<Form>(session, sourceViewData.ReferencedFormId);
			targetEntity.CommandContextElement = EntityService.QueryEntity<IElement>(session, sourceViewData.CommandContextElementId);
			targetEntity.Icon = sourceViewData.Icon;
			targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
			targetEntity.DynamicHierarchicalQuery = EntityService.QueryEntity<HierarchicalQuery>(session, sourceViewData.DynamicHierarchicalQueryId);
			targetEntity.StereotypeOfDynamicHierarchicalQuery = sourceViewData.StereotypeOfDynamicHierarchicalQuery;
			targetEntity.StereotypeOfDynamicDocumentTemplate = sourceViewData.StereotypeOfDynamicDocumentTemplate;
			targetEntity.DynamicDocumentTemplate = EntityService.QueryEntity<DocumentTemplate>(session, sourceViewData.DynamicDocumentTemplateId);
			targetEntity.Extension = EntityService.QueryEntity<Extension>(session, sourceViewData.ExtensionId);
			targetEntity.ConfigurableAiAssistant = EntityService.QueryEntity<ConfigurableAiAssistant>(session, sourceViewData.ConfigurableAiAssistantId);

			// Optional reference to ElementPosition (to-one unowned)
	        EntityId currentElementPositionId = targetEntity.Instance.ElementPosition == null ? null : EntityService.GetEntityId(session, targetEntity.Instance.ElementPosition);
			// A null id clears the position, a different id loads that position, the same id and
			// version updates Position in place, and a version mismatch throws.
			if (sourceViewData.ElementPositionId == null)
			{								
			    targetEntity.Instance.ElementPosition = null;				
			}
			else if (!sourceViewData.ElementPositionId.EqualsIgnoreVersion(currentElementPositionId))
			{
			    targetEntity.Instance.ElementPosition = EntityService.QueryEntity<ElementPosition>(session, sourceViewData.ElementPositionId);
			}
			else if (currentElementPositionId == sourceViewData.ElementPositionId)
			{
				// Same object, update data
				targetEntity.Instance.ElementPosition.Position = sourceViewData.Position;
				session.SaveOrUpdate(targetEntity.Instance.ElementPosition);
			}
			else
			{
				// Reached when the ids match ignoring version but not with it, which means the
				// view data was built from an older version of the position.
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}

			// Update the data in the entity
			session.SaveOrUpdate(targetEntity);
		}
		
		#endregion		
		
		/// <summary>
		/// Creates a new instance for an entity
		/// </summary>
		/// <param name="session">The session</param>
		/// <param name="parentEntity">The parent entity of the created entity. Data type is not guaranteed</param>
		/// <param name="sourceViewData">The ViewData of the created entity</param>
		/// <returns>The new entity. Will return null, if parentEntity is not from a supported parent type.</returns>
		protected override ViewGroupCommandItem CreateEntity(RiaSession session, object parentEntity, ViewGroupCommandItemViewData sourceViewData)
		{
			// Returns null for unsupported parents, and the guard below then skips all
			// initialisation.
			ViewGroupCommandItem entity = CreateEntity(session, parentEntity);
			
			if(entity != null)
			{
				// The stereotype comes from the session's global stereotype for the wrapper type,
				// not from the view data.
				entity.StereoType = session.GetGlobalStereoTypeByType(typeof(ViewGroupCommandItem));
				// ParentViewGroup is only set by the ViewGroup branch of the overload below, so
				// this copies whatever that branch assigned.
				entity.ViewGroup = entity.ParentViewGroup;
				entity.CommandTypeFullName = sourceViewData.CommandTypeFullName;
				entity.Name = sourceViewData.Name;

				// Reference to CommandContextElement
				entity.CommandContextElement = EntityService.QueryEntity<IElement>(session, sourceViewData.CommandContextElementId);
			
			}

			return entity;
			
		}
		
		/// <summary>
		/// Creates a new entity for the given parent. Returns null for an unsupported parent type
		/// </summary>
		/// <param name="session">The RiaSession</param>
		/// <param name="parentEntity">The unspecified parent entity which may be any supported data type</param>
		/// <returns>A new entity for the given parent</returns>
		protected override ViewGroupCommandItem CreateEntity(RiaSession session, object parentEntity)
		{
			ViewGroupCommandItem entity = null;

			// ViewGroup is tested before IElement, so a parent matching both takes this branch and
			// sets ParentViewGroup rather than Instance.Parent.
			if(parentEntity is ViewGroup)
			{
				ViewGroup parent = (ViewGroup) parentEntity;
				entity = new ViewGroupCommandItem(session);
				entity.ParentViewGroup = parent;
			}
			else if(parentEntity is IElement)
			{
				IElement parent = (IElement) parentEntity;
				entity = new ViewGroupCommandItem(session);
				// For an element parent the link goes on the wrapped Instance, and ParentViewGroup
				// stays unset.
				entity.Instance.Parent = parent;
			}
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// Each other parent is unsupported.
				// The general parent (Wrapper.Instance data type for Wrappers) is supported.
				entity = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
			}

			// Null when the parent is none of the handled types, including a wrapper whose
			// instance is unsupported.
			return entity;

		}


		#region Common extension

		/// <summary>
		/// Yields entries only when the parent view data type's full name, the extension point name
		/// and the parent type all match, and nothing otherwise; because it uses yield, the work
		/// runs only as the caller enumerates.
		/// </summary>
		public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
		{
			if (parentViewDataType.FullName == 
                "Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas.PatternViewGroupViewData" 
				&& extensionPointName == "GroupItems" 
				&& parentEntity is ViewGroup)
			{				
			
				// GetItems is called on the generic base with the parent's child command items,
				// the property name and the filter, so the same filtering as for other collections
				// applies.
				foreach(var childViewGroupCommandItemsViewData in EntityViewDataServiceBase<ViewGroupCommandItemViewData, ViewGroupCommandItem>.
					GetItems(session, 
							((ViewGroup) parentEntity).GetChildViewGroupCommandItems(session),
							"ChildViewGroupCommandItems", 
							filter))
				{
					// Each pair holds an item returned by GetItems and the view data type the
					// caller should build for it.
					yield return new KeyValuePair<object, Type>(childViewGroupCommandItemsViewData, typeof(ViewGroupCommandItemViewData));
				}
			}
		}
		#endregion
	}
}
