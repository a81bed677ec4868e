/*
 * Converts a SpecHierarchy, or a revision of one, into dialog data, and writes dialog edits back
 * onto a SpecHierarchy. Name and stereotype live on the hierarchy's wrapped Instance element. The
 * nested ElementViewData for that element is handled by its own service through
 * ViewDataServiceFactory, both when reading and when writing. New hierarchies are made in two
 * steps: the view-data overload of CreateEntity calls the parent-only overload, which links the
 * new entry to its parent. It then gives the entry an empty name and the global stereotype for
 * SpecHierarchy. After that, CopyToEntity fills it in and saves it.
 */
using System;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDataServices
{
    public class SpecHierarchyDialogDataService : EntityAndRevisionViewDataServiceBase<SpecHierarchyDialogData, SpecHierarchy, SpecHierarchyRevision>
    {
        /// <summary>
        /// Denne metode kaldes når der skal laves viewData ud fra en entity.
        /// Dvs. fx. når en acceptkontrol klient gerne vil have information om
        /// et element. Informationen i form af viewDataen sendes fra serveren til klienten.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, SpecHierarchyDialogData resultViewData, object parentEntity, SpecHierarchy sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // The requirement name is filled in only when the linked requirement is a
                // Requirement wrapper. RequirementId below is set for any non-null requirement.
                Requirement requirement = sourceEntity.Requirement as Requirement;
                if (requirement != null)
                {
                    resultViewData.RequirementName = requirement.Name;
                }
            }
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                resultViewData.Description = sourceEntity.Description;
                resultViewData.IsEditable = sourceEntity.IsEditable;
                // The name and stereotype come from the wrapped Instance element, not from the
                // hierarchy object itself.
                resultViewData.Name = sourceEntity.Instance.Name;

                //Requirement
                if (sourceEntity.Requirement != null)
                {
                    resultViewData.RequirementId = EntityService.GetEntityId(session, sourceEntity.Requirement);
                }
                //End Requirement

                //StereoType
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                //End StereoType

                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                //Owner
                if (sourceEntity.Specification != null)
                {
                    // Owner resolution checks Specification first, then ParentSpecHierarchy. A
                    // top-level entry reports its specification and a nested entry reports its
                    // parent hierarchy. If neither is set, OwnerEntityId stays unset.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Specification);
                }
                else if (sourceEntity.ParentSpecHierarchy != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentSpecHierarchy);
                }
                //End Owner
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // With no entity to read, the element view data is initialised from the parent
                // instead of being queried, so the dialog starts from defaults.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
            }
            //End Owner
        }

        /// <summary>
        /// Creation with dialog data: the parent decides where the entry is attached. It then gets
        /// an empty name and the global SpecHierarchy stereotype as defaults until CopyToEntity
        /// applies the dialog values.
        /// </summary>
        protected override SpecHierarchy CreateEntity(RiaSession session, object parentEntity, SpecHierarchyDialogData sourceViewData)
        {
            SpecHierarchy newEntity = CreateEntity(session, parentEntity);

            newEntity.Name = string.Empty;
            // Together with the fallback in CopyToEntity, this default survives when the dialog
            // sends a stereotype id that finds nothing.
            newEntity.StereoType = session.GetGlobalStereoTypeByType(typeof(SpecHierarchy));

            return newEntity;
        }

        protected override void CopyToEntity(RiaSession session, SpecHierarchy targetEntity, SpecHierarchyDialogData sourceViewData)
        {
            targetEntity.Description = sourceViewData.Description;
            targetEntity.IsEditable = sourceViewData.IsEditable;
            // The name is written to the wrapped Instance element, matching where CopyFromEntity
            // reads it from.
            targetEntity.Instance.Name = sourceViewData.Name;
            // Requirement is replaced by an id lookup, so the client must send back the id it
            // received to keep it. A stereotype id that finds nothing keeps the current stereotype.
            targetEntity.Requirement = EntityService.QueryEntity<Requirement>(session, sourceViewData.RequirementId);
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId) ?? targetEntity.Instance.StereoType;

            // The nested element is updated only when the client sent element data. If it is
            // absent, the element's other fields stay untouched.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            }

            // A single save at the end covers both a newly created entry and an edited existing
            // one.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// The first parent type that matches decides the link: Specification, then SpecHierarchy,
        /// then any IElement, then a wrapper that is unwrapped and retried. If none matches, the
        /// result is null.
        /// </summary>
        protected override SpecHierarchy CreateEntity(RiaSession session, object parentEntity)
        {
            SpecHierarchy entity = null;
            if (parentEntity is Specification parentSpecification)
            {
                entity = new SpecHierarchy(session)
                {
                    Specification = parentSpecification
                };
            }
            else if (parentEntity is SpecHierarchy parentSpecHierarchy)
            {
                entity = new SpecHierarchy(session)
                {
                    ParentSpecHierarchy = parentSpecHierarchy
                };
            }
            else if (parentEntity is IElement parentElement)
            {
                entity = new SpecHierarchy(session);
                // A plain element parent sets only the instance's Parent. Specification and
                // ParentSpecHierarchy stay empty, so CopyFromEntity reports no owner for such an
                // entry.
                entity.Instance.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }

        /// <summary>
        /// Mirrors CopyFromEntity for a historical revision, but sets no owner and queries the
        /// element view data without an entity type.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, SpecHierarchyDialogData resultViewData, object parentEntity, SpecHierarchyRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // As in CopyFromEntity, the requirement name is filled in only for a
                // RequirementRevision, while the id below is set for any requirement.
                RequirementRevision requirement = sourceEntity.Requirement as RequirementRevision;
                if (requirement != null)
                {
                    resultViewData.RequirementName = requirement.Name;
                }
            }
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                resultViewData.Description = sourceEntity.Description;
                resultViewData.IsEditable = sourceEntity.IsEditable;
                resultViewData.Name = sourceEntity.Instance.Name;

                //Requirement
                if (sourceEntity.Requirement != null)
                {
                    resultViewData.RequirementId = EntityService.GetEntityId(session, sourceEntity.Requirement);
                }
                //End Requirement

                //StereoType
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // The nested element view data is read from the revision's Instance.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, depth, filter);
            }
        }
    }
}
