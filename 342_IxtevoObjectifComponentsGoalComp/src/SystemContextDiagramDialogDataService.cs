/*
 * Backs the dialog for editing a system context diagram. It loads and saves per-user dialog
 * settings together with the diagram's name, description, context element and nested element
 * state. CopyFromEntity fills the dialog from an existing diagram or, for a new one, from its
 * parent. CopyToEntity stores the settings first, then the fields, and resolves the incoming
 * context element against the linked one before saving. CreateEntity attaches a new diagram to a
 * package, pattern or element parent, unwrapping domain wrappers first.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaViewData;

    using System;
    using System.Collections.Generic;

    using GoalEntities = Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
    using EntityEntities = Ixtevo.Objectif.Components.EntityComponent.Entities;

    public class SystemContextDiagramDialogDataService : EntityViewDataServiceBase<SystemContextDiagramDialogData, GoalEntities.SystemContextDiagram>
    {
        protected override void CopyFromEntity(RiaSession session, SystemContextDiagramDialogData resultViewData,
            object parentEntity, GoalEntities.SystemContextDiagram sourceEntity, System.Type entityType, int depth,
            IEnumerable<Filter> filter)
        {
            EntityEntities.DatabaseUser currentUser = session.GetDatabaseUser();
            // The settings are looked up for the current database user and keyed by the view
            // data's runtime type. This runs even when no diagram exists yet.
            resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, currentUser, resultViewData.GetType());

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId resultId = EntityService.GetEntityId(session, sourceEntity);
                    GrandChildCounts grandChildCounts = GetGrandChildCounts(session, resultId);
                }

                resultViewData.Name = sourceEntity.Instance.Name;

                resultViewData.DiagramDescription = sourceEntity.Instance.DiagramDescription;

                // The context id and name stay unset when no context element is linked.
                if (sourceEntity.DiagramContext != null)
                {
                    resultViewData.DiagramContextId = EntityService.GetEntityId(session, sourceEntity.DiagramContext);
                    resultViewData.DiagramContextName = sourceEntity.DiagramContext.Name;
                }

                // The element state sub-view is queried from the wrapped instance with this call's
                // type, depth and filter.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);

                // The package takes precedence over the pattern when choosing the owner id.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
                else if (sourceEntity.ParentAsPattern != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // For a diagram not created yet, the element state is initialized from the parent
                // instead of being queried.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);

            }
        }

        protected override void CopyToEntity(RiaSession session, GoalEntities.SystemContextDiagram targetEntity, SystemContextDiagramDialogData sourceViewData)
        {
            // The settings are written back under the same runtime-type key used when loading,
            // before any entity field changes.
            SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());

            targetEntity.Instance.Name = sourceViewData.Name;

            targetEntity.Instance.DiagramDescription = sourceViewData.DiagramDescription;

            // Casting to object makes the null test a plain reference check that skips any ==
            // overload. With no linked context, the current id is null.
            EntityId currentContextId = (object)(targetEntity.DiagramContext) == null ? null : EntityService.GetEntityId(session, targetEntity.DiagramContext);

            // There are four cases. A null incoming id unlinks the context. An id that differs
            // even when ignoring version links the queried element. An id equal by == renames the
            // linked context. Any other id throws.
            if (sourceViewData.DiagramContextId == null)
            {
                targetEntity.DiagramContext = null;
            }
            else if (!sourceViewData.DiagramContextId.EqualsIgnoreVersion(currentContextId))
            {
                targetEntity.DiagramContext = EntityService.QueryEntity<EntityEntities.IElement>(session, sourceViewData.DiagramContextId);
            }
            else if (currentContextId == sourceViewData.DiagramContextId)
            {
                // The renamed context element gets its own SaveOrUpdate, because the final save
                // below targets the diagram.
                targetEntity.DiagramContext.Name = sourceViewData.DiagramContextName;
                session.SaveOrUpdate(targetEntity.DiagramContext);
            }
            else
            {
                // This is reached when the ids match when ignoring version but == reports them
                // unequal. The exception kind signals a deleted entity to the caller.
                throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
            }

            // A null Element leaves the diagram's element state untouched.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            }

            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Uses the same dispatch as the other creators: ordered type checks set Package,
        /// ParentAsPattern or Instance.Parent; wrappers recurse on their instance; and no match
        /// returns null.
        /// </summary>
        protected override GoalEntities.SystemContextDiagram CreateEntity(RiaSession session, object parentEntity)
        {
            GoalEntities.SystemContextDiagram result = null;

            if (parentEntity is EntityEntities.IPackage)
            {
                EntityEntities.IPackage parentPackage = (EntityEntities.IPackage)(parentEntity);
                result = new GoalEntityWrapper.SystemContextDiagram(session);
                result.Package = parentPackage;
            }
            else if (parentEntity is EntityEntities.Pattern)
            {
                EntityEntities.Pattern parentPattern = (EntityEntities.Pattern)(parentEntity);
                result = new GoalEntityWrapper.SystemContextDiagram(session);
                result.ParentAsPattern = parentPattern;
            }
            else if (parentEntity is EntityEntities.IElement)
            {
                EntityEntities.IElement parentElement = (EntityEntities.IElement)(parentEntity);
                result = new GoalEntityWrapper.SystemContextDiagram(session);
                result.Instance.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)(parentEntity)).GetInstance());
            }
            return result;
        }
    }
}
