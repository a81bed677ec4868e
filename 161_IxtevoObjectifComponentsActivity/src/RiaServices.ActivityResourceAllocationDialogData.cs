/*
 * Maps an activity to the resource-allocation dialog data and back. Reading copies the name, the
 * activity's filtered resources as allocated-resource view data (with grandchild counts fetched
 * only at depth 1), the owner id, and the users of the activity's project offered for allocation.
 * Writing stores the name, saves the activity, then saves the owned resource list taken from the
 * dialog. A new activity is attached to whichever supported kind of parent it is given, and only
 * then receives its generated identifier.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierGeneration;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

    /// <summary>
    /// Data service for managing <see cref="Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityResourceAllocationDialogData"/> view data entities.
    /// </summary>
    public class ActivityResourceAllocationDialogDataService :  Ixtevo.RiaFramework.RiaServices.EntityViewDataServiceBase<ActivityResourceAllocationDialogData, Ixtevo.Objectif.Components.EntityComponent.Entities.Activity>
    {

        /// <summary>
        /// Copies the values from an existing entity to target view data object.
        /// </summary>
        protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, ActivityResourceAllocationDialogData resultViewData, object parentEntity, Ixtevo.Objectif.Components.EntityComponent.Entities.Activity sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
     
    					var childDepth = Math.Max(0, depth - 1);
     
    					// Defaults to an empty list, so the available-user collection at the end
    					// is still built when there is no source entity or the activity has no
    					// project.
    					IEnumerable<Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser> availableProjectUsers = new List<Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser>();
                		if (sourceEntity != null && sourceEntity.Project != null)
                		{
                			availableProjectUsers = sourceEntity.Project.ProjectUsers;
                		}
            
            // Without a source entity only the owner id is filled, from the parent; the name and
            // resources are left unset.
            if (sourceEntity != null)
            {
                
                Ixtevo.RiaFramework.RiaServices.GrandChildCounts childCounts = null;
                
    			// Grandchild counts are fetched only when exactly one level of children is
    			// requested; at any other depth childCounts stays null when it is passed to the
    			// resource collection.
    			if (depth == 1)
    			{
    				var sourceEntityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity);
        			
    				childCounts = GetGrandChildCounts(session, sourceEntityId);
    			}
    			
            
                
                // Copy values for the properties from entity instance to view data
                
                resultViewData.Name = sourceEntity.Name;
                
    			// The resources go through GetItems with the filter and the property name before
    			// being wrapped, so the view data receives the item set GetItems returns rather
    			// than the raw collection.
    			var activityResources = GetItems(session, sourceEntity.ActivityResources, nameof(sourceEntity.ActivityResources), filter);
    			
                
    			// Passes the full depth, not a reduced one, together with the grandchild counts
    			// gathered above.
    			resultViewData.ActivityResources = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.QueryViewDataCollection<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.AllocatedActivityResourceViewData>(session, activityResources, depth, filter, childCounts);
            	
    
    			// An activity without an owner leaves OwnerEntityId untouched.
    			if(sourceEntity.Owner != null)
    			{
    				resultViewData.OwnerEntityId = RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity.Owner);
    			}
            }
            else if(null != parentEntity)
     		{
    			resultViewData.OwnerEntityId = RiaFramework.RiaServices.EntityService.GetEntityId(session, parentEntity);
            }
            
                
                    // Runs after both branches above, so even a dialog with no source entity lists
                    // project users; it receives the same depth and filter as the resource
                    // collection.
                    resultViewData.AvailableProjectUsers = Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.QueryViewDataCollection<Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.AvailableProjectUserViewData>(session, availableProjectUsers, depth, filter);
         
        }
    
        /// <summary>
        /// Copies the values from a view data source object to target entity.
        /// </summary>
        protected override void CopyToEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.Activity targetEntity, ActivityResourceAllocationDialogData sourceViewData)
        {
              	
                	// Copy values for the properties from view data to entity instance
                	targetEntity.Name = sourceViewData.Name;
                	        	
            // The activity is saved first; its owned resource list is written only after this,
            // with targetEntity as the owner.
            session.SaveOrUpdate(targetEntity);
            
    			
    			// Passes the owning activity, its current resources and the dialog's resource view
    			// data to the factory; apart from the name, this is the only data written back.
    			Ixtevo.RiaFramework.RiaServices.ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ActivityResources, sourceViewData.ActivityResources);
            			        		
        }
    	
        /// <summary>
        /// Create a new entity instance.
        /// </summary>
        protected override Ixtevo.Objectif.Components.EntityComponent.Entities.Activity CreateEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, object parentEntity, ActivityResourceAllocationDialogData sourceViewData)
        {
            // The overload below creates the bare activity and links it to its parent; the
            // identifier is set only after that link exists.
            var targetInstance = CreateEntity(session, parentEntity);
    		
    		// The generator receives the activity already attached to its parent, together with
    		// its stereotype.
    		targetInstance.Identifier = GenerateActivityIdentifier(session, targetInstance);
                	
            return targetInstance;
        }
        
    		
            /// <summary>
            /// Create the entity instance.
            /// </summary>
            protected override Ixtevo.Objectif.Components.EntityComponent.Entities.Activity CreateEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, object parentEntity)
            {
    			// The checks run in order, so an Activity parent takes the first branch even if it
    			// also implements IElement. A parent matching no case leaves this null and null is
    			// returned. A null parent fails every is-check and reaches the GetType call in the
    			// last condition, which throws.
    			Ixtevo.Objectif.Components.EntityComponent.Entities.Activity targetInstance = null;
    
    			if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.Activity)
    			{
    				var parentActivity = (Ixtevo.Objectif.Components.EntityComponent.Entities.Activity)parentEntity;
    				targetInstance = new Ixtevo.Objectif.Components.EntityComponent.Entities.Activity();
    				targetInstance.Parent = parentActivity;
    			}
    			else if(parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.Project)
    			{
    				var parentProject = (Ixtevo.Objectif.Components.EntityComponent.Entities.Project)parentEntity;
    				targetInstance = new Ixtevo.Objectif.Components.EntityComponent.Entities.Activity();
    				targetInstance.ParentAsProject = parentProject;
    			}
    			else if(parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern)
    			{
    				var parentPattern = (Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern)parentEntity;
    				targetInstance = new Ixtevo.Objectif.Components.EntityComponent.Entities.Activity();
    				targetInstance.ParentAsPattern = parentPattern;
    			}
    			else if(parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)
    			{
    				// Any other element type receives the new activity through
    				// AddItemToOwnedElements instead of a typed parent property.
    				var parent = (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)parentEntity;
    				targetInstance = new Ixtevo.Objectif.Components.EntityComponent.Entities.Activity();
    				parent.AddItemToOwnedElements(targetInstance);
    			}
    			else if(typeof(Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
    			{
    				// A wrapper is unwrapped and the method recurses on the wrapped instance, so a
    				// wrapped Project, for example, ends in the Project branch.
    				targetInstance = CreateEntity(session, ((Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper)parentEntity).GetInstance());
    			}
    
    			return targetInstance;
    		}
    
    		private static string GenerateActivityIdentifier(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.Activity activity)
    		{
                // The result depends on the activity's stereotype and on the activity instance
                // itself, passed with the final flag set to true.
                var newIdentifier = IdentifierGeneration.GenerateIdentifier(session, activity.StereoType, activity, true);
                return newIdentifier;
            }
    }
}
