/*
 * Maps VariationAsset records, which link an asset element to a variation, into and out of
 * VariationAssetViewData. Reading copies the variation's ID and name and its variation point name.
 * Only live entities also get an owner ID. Creation goes through two overloads: the one taking
 * view data first builds the bare asset through the parent-only overload, then fills the name,
 * stereotype, asset and variation. Saving looks up the variation again from the view data's
 * VariationId before persisting.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaAssemblyService;
using System;
using System.Collections.Generic;
using System.Reflection;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class VariationAssetViewDataService :
        EntityAndRevisionViewDataServiceBase<VariationAssetViewData, VariationAsset, VariationAssetRevision>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            VariationAssetViewData resultViewData,
            object parentEntity,
            VariationAsset sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            // Each link in the chain is null-checked. If any is missing, VariationPointName keeps
            // its prior value.
            if (sourceEntity != null && sourceEntity.Variation != null && sourceEntity.Variation.VariationPoint != null)
            {
                resultViewData.VariationPointName = sourceEntity.Variation.VariationPoint.Name;
            }

            if (sourceEntity != null)
            {
                if (sourceEntity.Variation != null)
                {
                    resultViewData.VariationId = EntityService.GetEntityId(session, sourceEntity.Variation);
                    resultViewData.VariationName = sourceEntity.Variation.Name;
                }
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // For a missing source, only the owner is known, and it is taken from
                // parentEntity.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// This overload depends on the parent-only overload returning non-null, since it sets
        /// properties on the result right away. An unsupported parent therefore fails here.
        /// </summary>
        protected override VariationAsset CreateEntity(
            RiaSession session,
            object parentEntity,
            VariationAssetViewData sourceViewData)
        {
            VariationAsset createdVariationAsset = CreateEntity(session, parentEntity);

            // New assets always start with an empty name, whatever the view data holds.
            createdVariationAsset.Name = string.Empty;
            createdVariationAsset.StereoType = 
                session.GetGlobalStereoTypeByType(typeof(VariationAsset));

            // Asset is the IElement inside a wrapper or the parent itself. If the object is not an
            // IElement, the as cast leaves Asset null.
            createdVariationAsset.Asset = parentEntity is IDomainEntityWrapper
                    ? (parentEntity as IDomainEntityWrapper).GetInstance() as IElement
                    : parentEntity as IElement;
            // The variation is looked up by the ID in the view data, not taken from any object the
            // client supplies.
            createdVariationAsset.Variation = EntityService.QueryEntity<Variation>(session, sourceViewData.VariationId);
            return createdVariationAsset;
        }

        /// <summary>
        /// The revision path sets VariationPointName, VariationId and VariationName under the same
        /// null checks, but never OwnerEntityId.
        /// </summary>
        protected override void CopyFromEntityRevision(
            RiaSession session,
            VariationAssetViewData resultViewData,
            object parentEntity,
            VariationAssetRevision sourceEntity,
            int depth,
            IEnumerable<Filter> filter)
        {
            if (sourceEntity != null && sourceEntity.Variation != null && sourceEntity.Variation.VariationPoint != null)
            {
                resultViewData.VariationPointName = sourceEntity.Variation.VariationPoint.Name;
            }

            if (sourceEntity != null && sourceEntity.Variation != null)
            {
                resultViewData.VariationId = EntityService.GetEntityId(session, sourceEntity.Variation);
                resultViewData.VariationName = sourceEntity.Variation.Name;
            }
        }

        protected override void CopyToEntity(
            RiaSession session,
            VariationAsset targetEntity,
            VariationAssetViewData sourceViewData)
        {
            // Variation is replaced on every save from sourceViewData.VariationId, so changing
            // that ID moves the asset to another variation.
            targetEntity.Variation = EntityService.QueryEntity<Variation>(session, sourceViewData.VariationId);
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Unlike the element services, this links the new asset by setting its Parent and does not
        /// add it to an owned collection. It returns null for any other parent type, and
        /// parentEntity must not be null.
        /// </summary>
        protected override VariationAsset CreateEntity(RiaSession session, object parentEntity)
        {
            VariationAsset createdAssetVariation = null;
            if (parentEntity is IElement)
            {
                IElement element = (IElement)parentEntity;
                createdAssetVariation = new VariationAsset();
                createdAssetVariation.Parent = element;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Unwrapping recurses, so nested wrappers are peeled off until an IElement or
                // another type is reached.
                createdAssetVariation =
                    CreateEntity(session, (parentEntity as IDomainEntityWrapper).GetInstance());
            }
            return createdAssetVariation;
        }
    }
}
