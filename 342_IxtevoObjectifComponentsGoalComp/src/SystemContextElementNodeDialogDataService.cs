/*
 * Maps a system-context element node shown in a dialog between its entity or revision and dialog
 * data, and writes edited data back. Reading first resolves a package or pattern from the parent's
 * owner, copies layout fields, and queries the nested system-context element with one less depth,
 * adding grand-child counts at depth 1. With no entity, it records the parent as owner and
 * initialises fresh semantic data in the resolved package or pattern. CopyToEntity checks the
 * version, fixes name and stereotype, sets the owner from OwnerEntityId, copies layout, inserts or
 * updates the nested element and saves. CreateEntity attaches a new node by parent type,
 * unwrapping wrappers recursively.
 */
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    public class SystemContextElementNodeDialogDataService : EntityAndRevisionViewDataServiceBase<SystemContextElementNodeDialogData, SystemContextElementNode, SystemContextElementNodeRevision>
    {
        protected override void CopyFromEntity(RiaSession session, SystemContextElementNodeDialogData resultViewData, object parentEntity, SystemContextElementNode sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            int subDepth = Math.Max(0, depth - 1);

            // Starts as the parent but is replaced below by the owning package or pattern; the
            // value is only read when there is no entity.
            object diagramCompartment = parentEntity;
            if(parentEntity != null)
            {
                // A non-null parent must be an AbstractDomainEntityWrapper around an IElement; any
                // other type fails with an invalid cast before the check below.
                var owner = (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)((Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper)parentEntity).GetInstance();
                var packageOwner = owner.Owner as Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage;
                if(packageOwner != null)
                {
                    diagramCompartment = packageOwner;
                }else
                {
                    var patternOwner = owner.Owner as Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern;
                    if(patternOwner != null)
                    {
                        diagramCompartment = patternOwner;
                    }else
                    {
                        // An owner that is neither package nor pattern aborts the read, even when
                        // a source entity is present and the compartment would not be read.
                        throw new Exception("ParentDiagramNode_Exception_InvalidParentType");
                    }
                }
            }

            if (sourceEntity != null)
            {
                GrandChildCounts gcc = null;
                // Counts are fetched only at depth 1 and handed to the nested query; otherwise gcc
                // stays null.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    gcc = GetGrandChildCounts(session, entityId);
                }

                // Set (not Copy) child attributes.
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;

                if (sourceEntity.SystemContextElement != null)
                {
                    // The nested dialog data is queried one level shallower, so depth 1 gives
                    // depth 0 plus the counts above.
                    resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<SystemContextElementDialogData>(session,
                        sourceEntity.SystemContextElement, subDepth, filter, gcc);
                }

                if (sourceEntity.SystemContextDiagram != null)
                {
                    // The owner id is taken only from the diagram link; a node under an element
                    // parent gets none here.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.SystemContextDiagram);
                }
                return;
            }
            // special handling of entity == null
            if (parentEntity != null)
            {
                // Here the owner id is the parent wrapper's id, not the package or pattern
                // resolved above.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
            // New semantic data is initialised against the resolved package or pattern rather than
            // the wrapper itself.
            resultViewData.SemanticElement = ViewDataServiceFactory.InitViewData<SystemContextElementDialogData>(session,
                diagramCompartment, subDepth, filter);
        }

        protected override void CopyToEntity(RiaSession session, SystemContextElementNode targetEntity, SystemContextElementNodeDialogData sourceViewData)
        {
            // Stale dialog data, built from an older version, is refused before anything is
            // written.
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);

            // Copy ViewData to languageDependent entity

            targetEntity.Instance.Name = string.Empty;
            // Name and stereotype are fixed on every save, whatever the dialog data holds, and
            // only the instance receives the stereotype.
            targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByName("SystemContextElementNode");

            // The id is looked up, unwrapped and cast to IElement; an entity that is not an
            // AbstractDomainEntityWrapper makes GetInstance throw, and a non-IElement instance
            // sets Owner to null.
            targetEntity.Instance.Owner = (EntityService.QueryEntity(session, sourceViewData.OwnerEntityId)
                as AbstractDomainEntityWrapper).GetInstance() as Ixtevo.Objectif.Components.EntityComponent.Entities.IElement;

            // Copy ViewData to entity
            targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
            targetEntity.Instance.RelativeCompartmentHeightsAsString = sourceViewData.RelativeCompartmentHeightsAsString;
            targetEntity.Instance.Width = sourceViewData.Width;
            targetEntity.Instance.X = sourceViewData.X;
            targetEntity.Instance.Y = sourceViewData.Y;
            targetEntity.Instance.Height = sourceViewData.Height;
            // A null element detaches it; a transient one is inserted and re-read by its new id;
            // otherwise the link changes only when ids differ and the element is updated.
            if (sourceViewData.SemanticElement == null)
            {
                targetEntity.SystemContextElement = null;
            }
            else
            {
                if (sourceViewData.SemanticElement.IsTransient)
                {
                    var viewDataId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.SemanticElement);
                    targetEntity.SystemContextElement = EntityService.QueryEntity<SystemContextElement>(session, viewDataId);
                }
                else
                {
                    // Comparing ids avoids a reload when the link already points at the same
                    // element.
                    if (targetEntity.SystemContextElement == null ||
                        sourceViewData.SemanticElement.EntityId != EntityService.GetEntityId(session, targetEntity.SystemContextElement))
                    {
                        targetEntity.SystemContextElement = EntityService.QueryEntity<SystemContextElement>(session, sourceViewData.SemanticElement.EntityId);
                    }
                    ViewDataServiceFactory.UpdateViewData(session, sourceViewData.SemanticElement);
                }
            }
            // Saved after the nested element is stored, so the link refers to a persisted entity.
            session.SaveOrUpdate(targetEntity);
        }

        protected override SystemContextElementNode CreateEntity(RiaSession session, object parentEntity)
        {
            SystemContextElementNode result = null;

            // A diagram parent sets SystemContextDiagram, an element parent sets the instance
            // Parent, and a wrapper is unwrapped and retried; any other type yields null, and a
            // null parent throws at GetType.
            if (parentEntity is SystemContextDiagram)
            {
                var systemContextDiagram = (SystemContextDiagram)parentEntity;
                result = new SystemContextElementNode(session);
                result.SystemContextDiagram = systemContextDiagram;
            }
            else if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)
            {
                var parent = (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)parentEntity;
                result = new SystemContextElementNode(session);
                result.Instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }

        /// <summary>
        /// Reads a stored revision the same way but skips the parent checks, owner id and
        /// initialisation; a null revision leaves the dialog data unchanged.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, SystemContextElementNodeDialogData resultViewData, object parentEntity, SystemContextElementNodeRevision sourceEntity, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            int subDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                GrandChildCounts gcc = null;
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    gcc = GetGrandChildCounts(session, entityId);
                }

                // Set (not Copy) child attributes.
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;

                if (sourceEntity.SystemContextElement != null)
                {
                    resultViewData.SemanticElement = ViewDataServiceFactory.QueryViewData<SystemContextElementDialogData>(session,
                        sourceEntity.SystemContextElement, subDepth, filter, gcc);
                }
            }
        }
    }
}
