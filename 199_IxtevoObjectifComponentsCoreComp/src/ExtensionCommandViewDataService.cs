/*
 * Maps an ExtensionCommand to list-style view data and back. The view data holds the name, the
 * stereotype and its hierarchy, the owning project and a nested Extension one level shallower.
 * Without a source entity, the nested Extension view data is initialized from the parent. Saving
 * writes the name and stereotype and resolves the Extension by clearing, inserting or relinking
 * it, then saves the command. New commands are created under a Project, unwrapping
 * IDomainEntityWrapper parents.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;


/*PROTECTED REGION ID(Components/CoreComponent/ViewDataServices/ExtensionCommandViewDataService/Usings) ENABLED START*/
/*PROTECTED REGION END*/

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
	/// <summary>
	/// Represents the base class of each ExtensionCommandViewDataService
	/// </summary>
	public class ExtensionCommandViewDataService : EntityViewDataServiceBase<ExtensionCommandViewData, ExtensionCommand>
	{
     

        /// <summary>
        /// Without a source and without a parent, only the initialized Extension is set, from a
        /// null context.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ExtensionCommandViewData resultViewData, object parentEntity, ExtensionCommand sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            // The depth passed to the nested Extension: depth 3 gives 2, and depth 0 stays 0.
            Int32 newDepth = Math.Max(0, depth - 1);
            object eContext = parentEntity;
            if (sourceEntity != null)
            {
                if (sourceEntity.StereoType != null)
                {
                    // The hierarchy is computed in the session from the command's stereotype and
                    // is set only when a stereotype exists.
                    resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
                }
            }
            if (sourceEntity != null)
            {
                GrandChildCounts countHint = null;
                // Grandchild counts are fetched only at depth 1. They become the hint for the
                // Extension query.
                if (depth == 1)
                {
                    EntityId id = EntityService.GetEntityId(session, sourceEntity);
                    countHint = GetGrandChildCounts(session, id);
                }

                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId =  EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                if (sourceEntity.Extension != null )
                {
                    // The Extension is read at newDepth, so nested data shrinks by one level per
                    // hop.
                    resultViewData.Extension = ViewDataServiceFactory.QueryViewData<ExtensionContextTypeViewData>(session, sourceEntity.Extension, newDepth, filter, countHint);
                }

                if (sourceEntity.Project != null)
                {
                    // OwnerEntityId is taken from Project, not from a generic owner.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Project);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // Gives a new command blank Extension view data built against the parent as
                // context.
                resultViewData.Extension = ViewDataServiceFactory.InitViewData<ExtensionContextTypeViewData>(session, eContext, newDepth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, ExtensionCommand targetEntity, ExtensionCommandViewData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
            // The stereotype is loaded by the view data's StereoTypeId each time the command is
            // saved.
            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

            // A null Extension in the view data removes the command's link to its Extension.
            if (sourceViewData.Extension == null)
            {
                targetEntity.Extension = null;
            }
            else if (sourceViewData.Extension.IsTransient)
            {
                // Transient Extension view data is inserted first, and the entity loaded by the
                // returned id becomes the command's Extension.
                var extensionEntityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.Extension);
                targetEntity.Extension = EntityService.QueryEntity<Extension>(session, extensionEntityId);
            }
            else
            {
                // The command is relinked only when its current Extension is missing or has a
                // different id than the view data's EntityId.
                if (targetEntity.Extension == null || sourceViewData.Extension.EntityId !=  EntityService.GetEntityId(session, targetEntity.Extension))
                {
                    targetEntity.Extension = EntityService.QueryEntity<Extension>(session, sourceViewData.Extension.EntityId);
                }
                // The Extension's own fields are written back whether or not the link changed.
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.Extension);
            }

            // Saved only after the Extension reference is final.
            session.SaveOrUpdate(targetEntity);
        }


        /// <summary>
        /// A Project parent gets the new command through AddItemToExtensionCommands. A wrapper is
        /// unwrapped and retried. Any other parent returns null.
        /// </summary>
        protected override ExtensionCommand CreateEntity(RiaSession session, object parentEntity)
        {
            ExtensionCommand result = null;
            if (parentEntity is Project)
            {
                var theProject = (Project)parentEntity;
                result = new ExtensionCommand();
                theProject.AddItemToExtensionCommands(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }

        /*PROTECTED REGION END*/
    }
}
