/*
 * Maps a use case diagram to and from the data behind its edit dialog, and creates a new diagram
 * under a chosen parent. CopyFromEntity fills the dialog data from an existing diagram, or, when
 * there is no diagram yet, from the parent it will belong to. CopyToEntity writes the edited
 * values back and saves the diagram. CreateEntity builds the empty diagram and attaches it to its
 * parent. The current user's settings for this dialog are read on each load and written back on
 * each save, keyed by the dialog data type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;

                  
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    public class UseCaseDiagramDialogDataService : EntityViewDataServiceBase<UseCaseDiagramDialogData, UseCaseDiagram>
    {
        /// <summary>
        /// Two modes. Either sourceEntity is an existing diagram whose fields are copied, or it is
        /// null and the data is prepared for a new diagram under parentEntity.
        /// </summary>
        protected override void CopyFromEntity(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramDialogData resultViewData, object parentEntity, Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram sourceEntity, System.Type entityType, int depth, System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            int nsDefaultDepth=Math.Max(0, depth - 1);
            DatabaseUser databaseUser = session.GetDatabaseUser();
            // Settings are loaded before the null check, so a dialog for a new diagram also gets
            // the user's stored settings.
            resultViewData.DialogSettings=SettingsServices.GetDialogSettings(session, databaseUser, resultViewData.GetType());
            if(sourceEntity != null)
            {
                if(depth == 1)
                {
					Ixtevo.RiaFramework.RiaViewData.EntityId entityId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, sourceEntity);
                    this.GetGrandChildCounts (session, entityId);
                }

                resultViewData.Name=sourceEntity.Instance.Name;
                resultViewData.DiagramDescription=sourceEntity.Instance.DiagramDescription;
                // Context id and name stay unset when the diagram has no context. On save,
                // CopyToEntity reads that null id as clearing the context.
                if(sourceEntity.DiagramContext != null)
                {
                    resultViewData.DiagramContextId=EntityService.GetEntityId(session, sourceEntity.DiagramContext);
                    resultViewData.DiagramContextName=sourceEntity.DiagramContext.Name;
                }
                resultViewData.Element=ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                // Package takes precedence over ParentAsPattern. If neither is set, the owner id
                // stays unset.
                if(sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId=EntityService.GetEntityId(session, sourceEntity.Package);
                } else if(sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId=EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
            }
            else
            {
                // With no diagram yet, the owner is the parent it will be created under.
                if(parentEntity != null)
                {
                    resultViewData.OwnerEntityId=EntityService.GetEntityId(session, parentEntity);
                }
                // The element state is initialized from the parent here instead of being queried
                // from an instance.
                resultViewData.Element=ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }
        }
        protected override void CopyToEntity(RiaSession session, UseCaseDiagram targetEntity, UseCaseDiagramDialogData sourceViewData)
        {
            SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());
            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.Instance.DiagramDescription = sourceViewData.DiagramDescription;
            // The current context id, or null, is compared with the id the dialog sends back to
            // choose one of the four branches below.
            EntityId diagramContextId = targetEntity.DiagramContext == null ? null : EntityService.GetEntityId(session, targetEntity.DiagramContext);
            // A null id from the dialog removes the context link. It does not delete the element.
            if(sourceViewData.DiagramContextId == null) {
                targetEntity.DiagramContext = null;
            } else if(!sourceViewData.DiagramContextId.EqualsIgnoreVersion(diagramContextId)) {
                targetEntity.DiagramContext = EntityService.QueryEntity<IElement>(session, sourceViewData.DiagramContextId);
            } else if(diagramContextId == sourceViewData.DiagramContextId) {
                targetEntity.DiagramContext.Name = sourceViewData.DiagramContextName;
                session.SaveOrUpdate(targetEntity.DiagramContext);
            } else {
            // This branch is reached when the ids agree once version is ignored but == does not
            // hold. It is reported as a multi-user conflict of kind EntityDeleted.
            throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
            }
            if(sourceViewData.Element != null)
            {

                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);

            }
            // The diagram is saved last, after its context and element state have been applied.
            session.SaveOrUpdate(targetEntity);
        }
        protected override UseCaseDiagram CreateEntity(RiaSession session, object parentEntity)
        {
			  Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram entity = null;
            // The checks run in this order. A parent that is both IPackage and IElement becomes
            // the diagram's Package, not its Parent.
            if(parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage)
            {
                var package=(IPackage)parentEntity;
                entity = new UseCaseDiagram(session);
                entity.Package = package;
            } else if(parentEntity is Pattern)
            {
                var package=(Pattern)parentEntity;
                entity = new UseCaseDiagram(session);
                entity.ParentAsPattern = package;
            } else if(parentEntity is IElement)
            {
                var parentElement=(IElement)parentEntity;
                entity = new UseCaseDiagram(session);
                entity.Instance.Parent = parentElement;
            } else if(typeof(Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
                entity=CreateEntity(session, ((Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return entity;

        }
    }
}
