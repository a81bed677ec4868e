/*
 * Converts attachment relationships between a requirement and a file product into view data and
 * back. Reading, from either the live entity or a revision, flattens the file product's name,
 * uuid, check-out user, stereotype and current state into flat fields, copying each optional part
 * only when it is present. Only the live entity read also sets the owner id. Writing resolves both
 * links from their ids and saves. Creation first builds the relationship under its parent through
 * the two-argument CreateEntity, then names it, gives it a global stereotype and fills a missing
 * requirement id from a requirement parent.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    #region RequirementAttachRshipViewDataService

    public class RequirementAttachRshipViewDataService : EntityAndRevisionViewDataServiceBase<RequirementAttachRshipViewData, RequirementAttachRship, RequirementAttachRshipRevision>
    {
        #region Overrides of EntityAndRevisionViewDataServiceBase<RequirementAttachRshipViewData,RequirementAttachRship,RequirementAttachRshipRevision>

        protected override void CopyFromEntity(RiaSession session, RequirementAttachRshipViewData resultViewData, object parentEntity, RequirementAttachRship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // ClientRequirementId reflects the Requirement link, while OwnerEntityId below
                // comes from ParentRequirement. CreateEntity sets only ParentRequirement, and
                // CopyToEntity sets only Requirement.
                if (sourceEntity.Requirement != null)
                {
                    resultViewData.ClientRequirementId = EntityService.GetEntityId(session, sourceEntity.Requirement);
                }
                if (sourceEntity.FileProduct != null)
                {
                    resultViewData.ServerFileProductId = EntityService.GetEntityId(session, sourceEntity.FileProduct);
                    // The check-out fields stay unset when no user has the file product checked
                    // out, so the user name and id are either both present or both missing.
                    if(sourceEntity.FileProduct.CheckOutUser != null)
                    {
                        resultViewData.FileProductCheckOutUserFullName = sourceEntity.FileProduct.CheckOutUser.FullName;
                        resultViewData.FileProductCheckOutUserId = EntityService.GetEntityId(session, sourceEntity.FileProduct.CheckOutUser);
                    }
                    // Name and Uuid are copied even when the stereotype or state is absent.
                    resultViewData.FileProductName = sourceEntity.FileProduct.Name;
                    resultViewData.FileProductUuid = sourceEntity.FileProduct.Uuid;
                    if (sourceEntity.FileProduct.StereoType != null)
                    {
                        resultViewData.FileProductStereoTypeId = EntityService.GetEntityId(session, sourceEntity.FileProduct.StereoType);
                        resultViewData.FileProductStereoTypeName = sourceEntity.FileProduct.StereoType.Name;
                    }
                    if (sourceEntity.FileProduct.CurrentState != null)
                    {
                        resultViewData.FileProductCurrentStateIcon = sourceEntity.FileProduct.CurrentState.Icon;
                        resultViewData.FileProductCurrentStateId = EntityService.GetEntityId(session, sourceEntity.FileProduct.CurrentState);
                        resultViewData.FileProductCurrentStateName = sourceEntity.FileProduct.CurrentState.Name;
                    }
                }
                if(sourceEntity.ParentRequirement != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentRequirement);
                }
            }
            else if (parentEntity != null)
            {
                // With no entity, the parent alone gives the owner id, so blank view data still
                // points to where the item would be created.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Mirrors CopyFromEntity field for field, but sets no OwnerEntityId and ignores
        /// parentEntity. A revision view therefore carries no owner, and a null revision leaves the
        /// view data untouched.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, RequirementAttachRshipViewData resultViewData, object parentEntity, RequirementAttachRshipRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                if (sourceEntity.Requirement != null)
                {
                    resultViewData.ClientRequirementId = EntityService.GetEntityId(session, sourceEntity.Requirement);
                }
                if (sourceEntity.FileProduct != null)
                {
                    resultViewData.ServerFileProductId = EntityService.GetEntityId(session, sourceEntity.FileProduct);
                    if (sourceEntity.FileProduct.CheckOutUser != null)
                    {
                        resultViewData.FileProductCheckOutUserFullName = sourceEntity.FileProduct.CheckOutUser.FullName;
                        resultViewData.FileProductCheckOutUserId = EntityService.GetEntityId(session, sourceEntity.FileProduct.CheckOutUser);
                    }
                    resultViewData.FileProductName = sourceEntity.FileProduct.Name;
                    resultViewData.FileProductUuid = sourceEntity.FileProduct.Uuid;
                    if (sourceEntity.FileProduct.StereoType != null)
                    {
                        resultViewData.FileProductStereoTypeId = EntityService.GetEntityId(session, sourceEntity.FileProduct.StereoType);
                        resultViewData.FileProductStereoTypeName = sourceEntity.FileProduct.StereoType.Name;
                    }
                    if (sourceEntity.FileProduct.CurrentState != null)
                    {
                        resultViewData.FileProductCurrentStateIcon = sourceEntity.FileProduct.CurrentState.Icon;
                        resultViewData.FileProductCurrentStateId = EntityService.GetEntityId(session, sourceEntity.FileProduct.CurrentState);
                        resultViewData.FileProductCurrentStateName = sourceEntity.FileProduct.CurrentState.Name;
                    }
                }
            }
        }

        protected override void CopyToEntity(RiaSession session, RequirementAttachRship targetEntity, RequirementAttachRshipViewData sourceViewData)
        {
            // Both links are replaced from the view data's ids on every save, so these ids must be
            // filled before writing. CreateEntity fills the requirement id for a requirement
            // parent.
            targetEntity.Requirement = EntityService.QueryEntity<Requirement>(session, sourceViewData.ClientRequirementId);
            targetEntity.FileProduct = EntityService.QueryEntity<FileProduct>(session, sourceViewData.ServerFileProductId);
            session.SaveOrUpdate(targetEntity);
        }

        protected override RequirementAttachRship CreateEntity(RiaSession session, object parentEntity, RequirementAttachRshipViewData sourceViewData)
        {
            // The parent must be a Requirement, an IElement or a wrapper of one; otherwise the
            // two-argument overload returns null and setting Name fails.
            var result = CreateEntity(session, parentEntity);
            result.Name = string.Empty;
            // Every relationship built here gets the global stereotype looked up by this name, and
            // an empty rather than null Name.
            result.StereoType = session.GetGlobalStereoTypeByName("RequirementAttachRship");
            if (sourceViewData.ClientRequirementId == null)
            {
                // Only a requirement parent can supply the missing id; for an IElement or wrapper
                // parent, ClientRequirementId stays null. The view data object is changed in
                // place, so the caller sees the filled id.
                if(parentEntity as Requirement != null)
                {
                    sourceViewData.ClientRequirementId = EntityService.GetEntityId(session, parentEntity);
                }
            }
            return result;
        }

        protected override RequirementAttachRship CreateEntity(RiaSession session, object parentEntity)
        {
            RequirementAttachRship result = null;
            
            // Requirement is tested before IElement, so a requirement parent becomes
            // ParentRequirement instead of the generic Instance.Parent; the first matching test
            // wins.
            if (parentEntity is Requirement)
            {
                var owner = (Requirement)parentEntity;
                result = new RequirementAttachRship(session);
                result.ParentRequirement = owner;
            }
            else if(parentEntity is IElement)
            {
                var owner = (IElement)parentEntity;
                result = new RequirementAttachRship(session);
                result.Instance.Parent = owner;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and retried. The parent must not be null here, because
                // GetType is called on it.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }

        #endregion
    }

    #endregion
}
