/*
 * Moves a requirements diagram's dialog fields between the entity and
 * RequirementsDiagramDialogData in both directions, and creates new diagrams under a given owner.
 * Reading always loads the current user's dialog settings first. It then copies the diagram's
 * name, description, context, element state and owner; for a diagram not yet created, it takes the
 * owner from parentEntity and initialises empty element state instead. Writing saves the dialog
 * settings back, copies name and description, resolves the diagram context by comparing ids,
 * pushes the nested element state and saves the diagram last. CreateEntity picks which owner
 * reference the new diagram gets from the parent's type.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    /// <summary>
    /// Maps a requirements diagram to its dialog data, including the per-user dialog settings, as
    /// the goal diagram's dialog data service does.
    /// </summary>
    public class RequirementsDiagramDialogDataService : EntityViewDataServiceBase<RequirementsDiagramDialogData, RequirementsDiagram>
    {
        protected override void CopyFromEntity(RiaSession session, RequirementsDiagramDialogData resultViewData, object parentEntity, RequirementsDiagram sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Dialog settings are read per user and per view-data type, and are filled even when
            // sourceEntity is null, so a create dialog also opens with the user's saved settings.
            var databaseUser = session.GetDatabaseUser();
            resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session, databaseUser, resultViewData.GetType());

            if (sourceEntity != null)
            {
                // Only the top-level read, at depth 1, asks for the diagram's grandchild counts;
                // nested reads skip this step.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.DiagramDescription = sourceEntity.Instance.DiagramDescription;
                if (sourceEntity.DiagramContext != null)
                {
                    resultViewData.DiagramContextId = EntityService.GetEntityId(session, sourceEntity.DiagramContext);
                    resultViewData.DiagramContextName = sourceEntity.DiagramContext.Name;
                }

                // Element state is built by the ElementStateViewData service from the diagram's
                // Instance, passing entityType, depth and filter through unchanged.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                // Package takes precedence over ParentAsPattern as owner; a diagram with neither
                // leaves OwnerEntityId unset.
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
                // New-diagram case: the owner id comes from parentEntity when one is given, and
                // element state is initialised rather than queried.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, RequirementsDiagram targetEntity, RequirementsDiagramDialogData sourceViewData)
        {
            // Dialog settings are saved first and keyed by the view-data type, which matches how
            // CopyFromEntity loads them.
            SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());

            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.Instance.DiagramDescription = sourceViewData.DiagramDescription;
            // Id of the current context, or null when the diagram has none; the chain below
            // compares the incoming id against it.
            var oldIdForDiagramContext = targetEntity.DiagramContext == null ? null : EntityService.GetEntityId(session, targetEntity.DiagramContext);
            // Cleared id removes the context; a different id, ignoring version, switches to that
            // element; an identical id renames the current context; the same element at another
            // version means another session changed it.
            if (sourceViewData.DiagramContextId == null)
            {
                targetEntity.DiagramContext = null;
            }
            else if (!sourceViewData.DiagramContextId.EqualsIgnoreVersion(oldIdForDiagramContext))
            {
                targetEntity.DiagramContext = EntityService.QueryEntity<IElement>(session, sourceViewData.DiagramContextId);
            }
            else if (oldIdForDiagramContext == sourceViewData.DiagramContextId)
            {
                targetEntity.DiagramContext.Name = sourceViewData.DiagramContextName;
                session.SaveOrUpdate(targetEntity.DiagramContext);
            }
            else
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            // A null Element leaves the diagram's element state as it is; the diagram itself is
            // saved either way.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            }
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Creates a diagram under a package, pattern or element, as the diagram's view-data
        /// service does; a domain wrapper is unwrapped and retried.
        /// </summary>
        protected override RequirementsDiagram CreateEntity(RiaSession session, object parentEntity)
        {
            RequirementsDiagram instance = null;
            // Checked in this order, so a parent matching more than one type takes the first
            // match: package, then pattern, then element.
            if (parentEntity is IPackage)
            {
                instance = new RequirementsDiagram(session);
                instance.Package = (IPackage)parentEntity;
            }
            else if (parentEntity is Pattern)
            {
                instance = new RequirementsDiagram(session);
                instance.ParentAsPattern = (Pattern)parentEntity;
            }
            else if (parentEntity is IElement)
            {
                instance = new RequirementsDiagram(session);
                instance.Instance.Parent = (IElement)parentEntity;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapped instance goes through the same checks, so a wrapper around a
                // package, pattern or element gets the matching owner.
                instance = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            // Null when the parent matches none of the cases.
            return instance;
        }
    }
}
