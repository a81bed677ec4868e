/*
 * Reads a specification or one of its revisions into the specification dialog's view data, writes
 * dialog edits back, and creates new specifications under a package, an element or a wrapped
 * domain entity. Reading an entity also loads the current database user's dialog settings. When
 * there is no entity, the dialog gets an initialised element view and takes its owner id from the
 * parent. CopyToEntity saves the dialog settings first, then copies description, name and element
 * state onto the entity and saves it through the session. CreateEntity handles a domain entity
 * wrapper by recursing on the wrapped instance.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions;
using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportViewDataServices
{
    /// <summary>
    /// View data service for the specification dialog.
    /// </summary>
    public class SpecificationDialogDataService : EntityAndRevisionViewDataServiceBase<SpecificationDialogData,Specification,SpecificationRevision>
    {
        /// <inheritdoc />
        protected override void CopyFromEntity(RiaSession session, SpecificationDialogData resultViewData, object parentEntity, Specification sourceEntity,
            Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Depth for nested single views: one below the caller, never below zero (depth 1 gives
            // 0).
            var computedDepth = Math.Max(0, depth - 1);
            object dialogSettings = null;

            // Settings are looked up by the current database user and the concrete view data type,
            // so the same user can hold different settings for different dialog types.
            resultViewData.DialogSettings = SettingsServices.GetDialogSettings(session,
                session.GetDatabaseUser(), resultViewData.GetType());

            if (sourceEntity != null)
            {
                // Grandchild counts are fetched only when depth is exactly 1; depths 0, 2 or more
                // skip this call.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }
                resultViewData.Description = sourceEntity.Description;
                // The name is read from the wrapped Instance, not from the specification itself,
                // and CopyToEntity writes it back to the same place.
                resultViewData.Name = sourceEntity.Instance.Name;

                // entityType is passed through so the element state view is built for the
                // requested output type.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity.Instance, entityType, depth, filter);

                // OwnerEntityId is set only for a specification that sits in a package; one
                // created under an element gets no owner id here.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
            }
            else
            {
                // No specification yet: the owner id comes from the parent so a new specification
                // can be placed under it.
                if(parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // The element view is initialised from the parent instead of being queried,
                // because there is no instance to read.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity,
                    entityType, depth, filter);
            }

            // DialogSettings is overwritten only when a settings object is present, and that
            // object is queried at computedDepth.
            if (dialogSettings != null)
            {
                resultViewData.DialogSettings = ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, dialogSettings, computedDepth, filter);
            }
        }

        /// <inheritdoc />
        protected override void CopyFromEntityRevision(RiaSession session, SpecificationDialogData resultViewData, object parentEntity, SpecificationRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            var computedDepth = Math.Max(0, depth - 1);
            object dialogSettings = null;

            // Unlike CopyFromEntity, the revision path loads no dialog settings, sets no owner id,
            // and queries the element view without an entity type.
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }
                resultViewData.Description = sourceEntity.Description;
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity.Instance, depth, filter);
            }
            if (dialogSettings != null)
            {
                resultViewData.DialogSettings = ViewDataServiceFactory.QueryViewData<DialogSettingsViewData>(session, dialogSettings, computedDepth, filter);
            }
        }

        /// <inheritdoc />
        protected override void CopyToEntity(RiaSession session, Specification targetEntity, SpecificationDialogData sourceViewData)
        {
            // Dialog settings are stored before the entity fields are copied and before the final
            // SaveOrUpdate.
            SettingsServices.UpdateDialogSettings(session, sourceViewData.DialogSettings, sourceViewData.GetType());
            targetEntity.Description = sourceViewData.Description;
            targetEntity.Instance.Name = sourceViewData.Name;
            // A null Element leaves the instance's element state unchanged, while name and
            // description are still written.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            }
            // The whole specification is saved after its instance has been updated.
            session.SaveOrUpdate(targetEntity);
        }

        /// <inheritdoc />
        protected override Specification CreateEntity(RiaSession session, object parentEntity)
        {
            Specification spec = null;
            // The package check comes first, so an object that is both IPackage and IElement is
            // treated as a package.
            if (parentEntity is IPackage)
            {
                var parent = (IPackage)parentEntity;
                spec = new Specification(session);
                spec.Package = parent;
            }
            else if (parentEntity is IElement)
            {
                var parent = (IElement)parentEntity;
                spec = new Specification(session);
                // For an element parent, the link is set on the specification's Instance rather
                // than on a Package, which is why no owner id is derived later.
                spec.Instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapper is unwrapped and its instance handled again, so a wrapper around a
                // package yields a specification in that package.
                spec = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            // Any other parent type leaves spec as null, and null is returned.
            return spec;
        }
    }
}
