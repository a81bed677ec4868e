/*
 * Maps InternalBlockDiagramReference entities to and from InternalBlockDiagramReferenceViewData
 * through the entity view-data base class. Reading copies the referenced internal diagram's id and
 * name, the stereotype and the owning package id. Writing turns those ids back into entities,
 * supplies a default stereotype when none was chosen and saves through the session. Creation
 * attaches a new reference to a package, an element or the instance inside a wrapper. The static
 * loader contributes a package's internal diagram references to a system package's additional
 * children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    /// <summary>
    /// Manages the loading of InternalBlockDiagramReferenceViewData objects from InternalBlockDiagramReference entities, as
    /// well as the updating of the relevant InternalBlockDiagramReference entities for updated InternalBlockDiagramReferenceViewData objects.
    /// The methods are called by the EntityViewDataService 
    /// </summary>
    public class InternalBlockDiagramReferenceViewDataService : EntityViewDataServiceBase<InternalBlockDiagramReferenceViewData, InternalBlockDiagramReference>
    {
        /// <summary>
        /// Copies an existing reference into the view data. When the entity is still to be created,
        /// only the parent's id is kept as owner. With neither an entity nor a parent, nothing
        /// changes.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, InternalBlockDiagramReferenceViewData resultViewData, object parentEntity, InternalBlockDiagramReference sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
				if (sourceEntity.Instance.StereoType != null)
				{
					// The stereotype hierarchy is filled only when a stereotype exists; otherwise
					// the view data's previous value stays.
					resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
				}
				
				if (sourceEntity != null)
				{
				    if (sourceEntity.InternalBlockDiagram != null)
				    {
				        resultViewData.InternalBlockDiagramId = EntityService.GetEntityId(session, sourceEntity.InternalBlockDiagram);
				
				        // The name shown is the internal diagram's own name; a reference that
				        // points at no diagram gets neither an id nor a Name.
				        resultViewData.Name = sourceEntity.InternalBlockDiagram.Instance.Name;
					}
					
				    if (sourceEntity.Instance.StereoType != null)
				    {
				        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
				
				        resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
					}
					
				    if (sourceEntity.ParentPackage != null)
				    {
				        // The owner comes from ParentPackage only; without one, OwnerEntityId is
				        // not written.
				        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentPackage);
					}
				}
            }
            else if (parentEntity != null)
            {
				//We copy the parent id so that it can later be saved
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Applies edited view data to the entity and saves it. The default stereotype id is placed
        /// on the view data first so that the stereotype lookup further down resolves it.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, InternalBlockDiagramReference targetEntity, InternalBlockDiagramReferenceViewData sourceViewData)
        {
			var parentPackage = EntityService.QueryEntity<IPackage>(session, sourceViewData.OwnerEntityId);
			
			//If we do not yet have a parent package and the updated view data has one, set the parent
			if (targetEntity.ClientPackage == null && parentPackage != null)
			{
				// The client package is set only once; a reference that already has one keeps it
				// whatever OwnerEntityId now says.
				targetEntity.ClientPackage = parentPackage;
			}
			
            if (sourceViewData.StereoTypeId == null)
            {
                // Falls back to the global stereotype named InternalBlockDiagramReference. The id
                // is written onto the incoming view data, which the caller therefore sees changed.
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("InternalBlockDiagramReference"));
            }
			
			if (targetEntity.Name == null)
			{
				// A missing name is stored as an empty string.
				targetEntity.Name=string.Empty;
			}
			
          	// The internal diagram is replaced on every save from the view data's id, with no
          	// check against the current value.
          	targetEntity.InternalBlockDiagram = EntityService.QueryEntity<InternalBlockDiagram>(session, sourceViewData.InternalBlockDiagramId);
			targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
			
			session.SaveOrUpdate(targetEntity);
        }
        
        /// <summary>
        /// Creates the reference and links it to its parent. A package parent sets ParentPackage,
        /// and an element parent sets Instance.Parent. Any other non-wrapper parent yields null.
        /// Because the package test comes first, a parent that is both a package and an element is
        /// linked as a package.
        /// </summary>
        protected override InternalBlockDiagramReference CreateEntity(RiaSession session, object parentEntity)
        {
			InternalBlockDiagramReference newEntity = null;
			
			if (parentEntity is IPackage)
			{
				IPackage parent = (IPackage)parentEntity;
				newEntity = new InternalBlockDiagramReference(session);
				newEntity.ParentPackage = parent;
			}
			else if(parentEntity is IElement)
			{
				IElement parent = (IElement)parentEntity;
				newEntity = new InternalBlockDiagramReference(session);
				newEntity.Instance.Parent = parent;
			}
			else if(typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				// If the parent entity is a wrapper then we need to use the wrapped instance to create the child and provide this to CreateEntity  
				var parentRelationship = (IDomainEntityWrapper)parentEntity;
				// The wrapped instance is passed back into this method, so nested wrappers are
				// peeled one level per call.
				newEntity = CreateEntity(session, parentRelationship.GetInstance());
			}
						
			return newEntity;
        }
        
		/// <summary>
		/// Yields results only when the parent view data's full type name is SystemPackageViewData,
		/// the extension point is AdditionalChildren and the parent entity is a package. Any other
		/// combination produces an empty sequence, and nothing is queried until the result is
		/// enumerated.
		/// </summary>
		public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackage)
			{
				foreach (var item in GetItems(session, ((IPackage)parentEntity).GetChildInternalBlockDiagramReferences(session), "ChildInternalBlockDiagramReferences", filter))
				{
					// Pairs each child item with InternalBlockDiagramReferenceViewData so the
					// caller can build the matching view data for it.
					yield return new KeyValuePair<object, Type>(item, typeof (InternalBlockDiagramReferenceViewData));
				} 
			}
		}
    }
}
