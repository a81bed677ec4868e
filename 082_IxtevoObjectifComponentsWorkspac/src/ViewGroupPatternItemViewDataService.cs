using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
	/// <summary>
	/// Maps a ViewGroupPatternItem wrapper to its view data and back; most data lives on the
	/// wrapped Instance, while icon, pattern references and the owning view group sit on the
	/// wrapper itself.
	/// </summary>
	public class ViewGroupPatternItemViewDataService : EntityViewDataServiceBase<ViewGroupPatternItemViewData, ViewGroupPatternItem>
	{	

		/// <inheritdoc/>
		/// <remarks>
		/// This method is not generated anymore starting from OBJECTIF version 2.17.2.
		/// This service class shall be derived to add custom behavior.
		/// </remarks>
		protected override void CopyFromEntity(RiaSession session, ViewGroupPatternItemViewData resultViewData, Object parentEntity, ViewGroupPatternItem sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
		{
            // determine stereotype hierarchie
		    if (sourceEntity != null && sourceEntity.Instance.StereoType != null)
		    {
		        // Only the hierarchy needs the session here; it is filled before the field copy so
		        // it is set even when the item has no other references.
		        resultViewData.StereoTypeHierarchy = IStereoTypeExtension.GetStereoTypeHierarchy(sourceEntity.Instance.StereoType, session);
		    }

            if (sourceEntity != null)
			{
				resultViewData.Icon = sourceEntity.Icon;
				resultViewData.Name = sourceEntity.Instance.Name;
				
				// Each reference is optional; a null reference leaves the matching id and name
				// fields at their defaults instead of failing.
				if (sourceEntity.ReferencedPattern != null)
				{
				    resultViewData.ReferencedPatternId = EntityService.GetEntityId(session, sourceEntity.ReferencedPattern);
				}
				if (sourceEntity.PatternContextElement != null)
				{
				    resultViewData.PatternContextElementId = EntityService.GetEntityId(session, sourceEntity.PatternContextElement);
							resultViewData.PatternContextElementName = sourceEntity.PatternContextElement.Name;
					}
                if(sourceEntity.Instance.ElementPosition != null)
                { 
					resultViewData.ElementPositionId = EntityService.GetEntityId(session, sourceEntity.Instance.ElementPosition);
					resultViewData.Position = sourceEntity.Instance.ElementPosition.Position;
				}
                if(sourceEntity.Instance.StereoType != null)
                { 
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.ParentViewGroup != null)
				{
					// Owner is the parent view group; when the entity is null the parent argument
					// supplies the owner id instead, so new rows still know where they belong.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentViewGroup);
				}
				
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		/// <inheritdoc/>
		/// <remarks>
		/// This method is not generated anymore starting from OBJECTIF version 2.17.2.
		/// This service class shall be derived to add custom behavior.
		/// </remarks>
		protected override void CopyToEntity(RiaSession session, ViewGroupPatternItem targetEntity, ViewGroupPatternItemViewData sourceViewData)
		{
			// A position entity is created only once; later edits go through the id comparison
			// below.
			if (targetEntity.Instance.ElementPosition == null)
			{
			    // A transient item is saved first, so the position set next can refer to a
			    // persisted element.
			    if (targetEntity.IsEntityTransient)
			    {
			        session.SaveOrUpdate(targetEntity);
			    }

				// Negative positions from the client are clamped, e.g. -3 becomes 0.
				IElementExtension.SetPosition(targetEntity.Instance, Math.Max(0L, sourceViewData.Position));
			}
			
			// Ids the client did not send are filled from the entity, so the comparison below
			// treats them as unchanged rather than cleared.
			if (sourceViewData.ElementPositionId == null)
			{
				sourceViewData.ElementPositionId = EntityService.GetEntityId(session, targetEntity.Instance.ElementPosition);
			}
			
			if (sourceViewData.StereoTypeId == null)
			{
				sourceViewData.StereoTypeId = EntityService.GetEntityId(session, targetEntity.Instance.StereoType);
			}
			
			targetEntity.Icon = sourceViewData.Icon;
			targetEntity.Instance.Name = sourceViewData.Name;
			targetEntity.PatternContextElement = EntityService.QueryEntity<IElement>(session, sourceViewData.PatternContextElementId);
			targetEntity.ReferencedPattern = EntityService.QueryEntity<Pattern>(session, sourceViewData.ReferencedPatternId);
			targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
			
			// Captured after the position may have been created above, so a freshly created
			// position counts as the current value.
			EntityId currentValuePositionId = targetEntity.Instance.ElementPosition != null ? EntityService.GetEntityId(session, targetEntity.Instance.ElementPosition) : null;
				
			// Four cases: cleared, replaced by another entity, same entity and version (update its
			// Position in place), or same entity with another version, which means another user
			// changed it and the edit is refused.
			if (sourceViewData.ElementPositionId == null)
			{
				// no value set
				targetEntity.Instance.ElementPosition = null;
			}
			else if (!sourceViewData.ElementPositionId.EqualsIgnoreVersion(currentValuePositionId))
			{
				// new value set
				targetEntity.Instance.ElementPosition = EntityService.QueryEntity<ElementPosition>(session, sourceViewData.ElementPositionId);
			}
			else if (currentValuePositionId == sourceViewData.ElementPositionId)
			{
				// value did not change, just update its properties
				targetEntity.Instance.ElementPosition.Position = sourceViewData.Position;
				
				session.SaveOrUpdate(targetEntity.Instance.ElementPosition);
			}
			else
			{
				throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
			}
	
			session.SaveOrUpdate(targetEntity);
		}

        /// <inheritdoc/>
        /// <remarks>
        /// This method is not generated anymore starting from OBJECTIF version 2.17.2.
        /// This service class shall be derived to add custom behavior.
        /// </remarks>
		protected override ViewGroupPatternItem CreateEntity(RiaSession session, Object parentEntity, ViewGroupPatternItemViewData sourceViewData)
		{	
			var res = CreateEntity(session, parentEntity);

		    // New items always get the global stereotype for this type, whatever the client sent.
		    res.StereoType = SessionExtension.GetGlobalStereoTypeByType(session, typeof(ViewGroupPatternItem));
            // ViewGroup is set to the same group as ParentViewGroup; it is null when the parent
            // was an element.
            res.ViewGroup = res.ParentViewGroup;
			res.Name = sourceViewData.Name;
			res.PatternContextElement = EntityService.QueryEntity<IElement>(session, sourceViewData.PatternContextElementId);
			res.ReferencedPattern = EntityService.QueryEntity<Pattern>(session, sourceViewData.ReferencedPatternId);

			return res;
		}
		
		/// <inheritdoc />
		protected override ViewGroupPatternItem CreateEntity(RiaSession session, Object parentEntity)
		{
			ViewGroupPatternItem res = null;
			
			// A view group parent owns the item directly; an element parent becomes the parent of
			// the wrapped instance.
			if (parentEntity is ViewGroup)
			{		
				var typedParentEntity = (ViewGroup)parentEntity;				
									
				res = new ViewGroupPatternItem(session);
				res.ParentViewGroup = typedParentEntity;		

							
			}
			
			else if (parentEntity is IElement)
			{		
				var typedParentEntity = (IElement)parentEntity;				
									
				res = new ViewGroupPatternItem(session);
				res.Instance.Parent = typedParentEntity;		

							
			}
			
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				res = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}		
				
			return res;
		}
		
        /// <summary>
        /// Enumerate the entities contributed by service extensions
        /// </summary>
        /// <param name="session">The session</param>
        /// <param name="parentViewDataType">The type of the parent view data entity, for which child view data instances are yet to be loaded.</param>
        /// <param name="extensionPointName">The name of the extension point to be processed.</param>
        /// <param name="parentEntity">The parent entity that has been loaded for <paramref name="parentViewDataType"/>.</param>
        /// <param name="filter">A filter for the items to be loaded</param>
        /// <returns>an enumeration of entities that are added by service extensions.</returns>
        public static new IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
			// Contributes child pattern items only when the parent view data is the named pattern
			// view group type and the extension point is "GroupItems"; every other combination
			// yields nothing.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas.PatternViewGroupViewData" && extensionPointName == "GroupItems" && parentEntity is ViewGroup)
				{
					var typedParentEntity = (ViewGroup)parentEntity;	
					foreach (var c in GetItems(session, typedParentEntity.GetChildViewGroupPatternItems(session), "ChildViewGroupPatternItems", filter))
					{
						yield return new KeyValuePair<object, Type>(c, typeof(ViewGroupPatternItemViewData));
					}
				}
		}
	}
}
