/*
 * Maps a package diagram entity to and from the dialog data its editor uses, and creates new
 * diagrams under an owner. CopyFromEntity fills the name, description, diagram context reference,
 * owner id and a nested element-state view data. CopyToEntity writes these back, resolves the
 * context by id, hands the nested element to the view data factory and saves the diagram. Dialog
 * settings travel both ways through SettingsServices: they are read for the session's database
 * user on load and written back on save.
 */
#pragma warning disable 1591
#pragma warning disable 1587

using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;


namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices
{
    public class PackageDiagramDialogDataService : EntityViewDataServiceBase
	< 
		  PackageDiagramDialogData	
		, PackageDiagram
	>
    {


        #region Methods

		protected override void CopyFromEntity(
			  RiaSession session
			, PackageDiagramDialogData resultViewData
			, object parentEntity
			, PackageDiagram sourceEntity
			, Type entityType
			, int depth
			, IEnumerable<Filter> filter
		)
		{
			// Dialog settings are loaded whether or not an entity exists, so a dialog for a new
			// diagram also opens with the user's saved settings.
			DatabaseUser databaseUser = session.GetDatabaseUser();
			resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, databaseUser, resultViewData.GetType());

            if (sourceEntity != null)
            {
                var grandChildCounts
                    = depth == 1 ? base.GetGrandChildCounts(session, session.GetEntityId(sourceEntity))
					 : null;
				resultViewData.Name
					= sourceEntity.Instance.Name;
				resultViewData.DiagramDescription = sourceEntity.Instance.DiagramDescription;
				// The context is optional. Without one, DiagramContextId and DiagramContextName
				// are left unset, and CopyToEntity reads a null id as clearing the context.
				if(sourceEntity.DiagramContext != null)
				{
					resultViewData.DiagramContextId = 
						 session.GetEntityId(sourceEntity.DiagramContext);
     				resultViewData.DiagramContextName = sourceEntity.DiagramContext.Name;
				}

				resultViewData.Element =
					ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);

            	// The owner is the package if one is set, otherwise the pattern. With neither,
            	// OwnerEntityId is left unset.
            	if (sourceEntity.Package != null)
            	{
            	      resultViewData.OwnerEntityId            
            	                            = session.GetEntityId(sourceEntity.Package);
            	}
            	else if (sourceEntity.ParentAsPattern != null)
            	{
            	      resultViewData.OwnerEntityId            
            	                            = session.GetEntityId(sourceEntity.ParentAsPattern);
            	}

            }
            else
            {
            	// With no entity yet, the parent, if any, becomes the owner. The nested element
            	// view data is then initialised from that parent instead of being queried.
            	if(parentEntity != null)
            	{
             		  resultViewData.OwnerEntityId            
             		                 = session.GetEntityId(parentEntity);
            	}
				resultViewData.Element =
					ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);

            }


            #region User Code: after copy from entity

            #endregion
        }

        protected override void CopyToEntity(RiaSession session, PackageDiagram targetEntity,
            PackageDiagramDialogData sourceViewData)
        {
			SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());
			targetEntity.Instance.Name = 
				sourceViewData.Name;
			targetEntity.Instance.DiagramDescription = sourceViewData.DiagramDescription;
            // Holds the current context id, or null when there is none, to compare with the id
            // sent back in the view data.
            EntityId currentDiagramContextId = 
                   targetEntity.DiagramContext == null ? null : session.GetEntityId(targetEntity.DiagramContext);
            // There are four cases. A null id clears the context. An id that differs even with the
            // version ignored swaps in the entity loaded by that id. An id that compares equal to
            // the current one keeps the context and saves its possibly edited name. An id that
            // matches only when the version is ignored is rejected as a version conflict.
            if (sourceViewData.DiagramContextId == null) {
                targetEntity.DiagramContext = null;
            }
            else if(! sourceViewData.DiagramContextId.EqualsIgnoreVersion(currentDiagramContextId)) {
                targetEntity.DiagramContext 
                              = session.QueryEntity<IElement>(sourceViewData.DiagramContextId);
            } else if(currentDiagramContextId == sourceViewData.DiagramContextId) 
            {
				targetEntity.DiagramContext.Name = sourceViewData.DiagramContextName;
                session.SaveOrUpdate(targetEntity.DiagramContext);
            }
            else
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            // Nested element data is optional. When it is absent, the instance's element state is
            // left as it is.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            }

            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Builds a diagram attached to the parent by the first type that matches: a package, then
        /// a pattern, then any element as the instance's parent. A domain wrapper is unwrapped and
        /// the call repeated on its instance. Any other parent type yields null.
        /// </summary>
        protected override PackageDiagram CreateEntity(RiaSession session, object parentEntity)
        {
            PackageDiagram entity = null;            
            if (parentEntity is IPackage)
            {
                IPackage ownerEntity = (IPackage)parentEntity;
                entity = new PackageDiagram(session);
				entity.Package = ownerEntity;
            }
            else if (parentEntity is Pattern)
            {
                Pattern ownerEntity = (Pattern)parentEntity;
                entity = new PackageDiagram(session);
				entity.ParentAsPattern = ownerEntity;
            }
            else if(parentEntity is IElement)
            {
                IElement ownerEntity = (IElement)parentEntity;
                entity = new PackageDiagram(session);
                entity.Instance.Parent = ownerEntity;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
            	entity =
            		CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }

        #endregion
    }
}
