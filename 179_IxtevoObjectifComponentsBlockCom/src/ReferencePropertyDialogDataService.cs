/*
 * Converts reference properties between entities, their revisions and the dialog data used to edit
 * them. Reading fills name, description, cardinality, stereotype and type ids and names, the
 * element view data and the owning block. It also sets a flag telling whether the first
 * referencing item has a block aggregation. Tab position settings for the current database user
 * are loaded on every read of a live entity, even for a blank dialog. Writing normalizes the name,
 * stores the settings, copies the fields and element data back and saves the property; new
 * properties are attached to a block or to a parent element.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    public class ReferencePropertyDialogDataService : EntityAndRevisionViewDataServiceBase<ReferencePropertyDialogData, ReferenceProperty, ReferencePropertyRevision>
    {
        /// <summary>
        /// Fills dialog data from an existing property or, when sourceEntity is null, as a blank
        /// for a property to be created under parentEntity.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ReferencePropertyDialogData resultViewData, object parentEntity, ReferenceProperty sourceEntity, Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
        {
            var childDepth = Math.Max(0, depth - 1);


            if (sourceEntity != null)
            {
                // Only the first entry of ReferencePropertyReferences decides the aggregation
                // flag; with no entries the flag keeps whatever value the view data already had.
                var block = sourceEntity.ReferencePropertyReferences.FirstOrDefault();
                if (block != null)
                {
                    resultViewData.IsAggregationReferenceProperty = block.BlockAggregation != null;
                }
            }

            var user = session.GetDatabaseUser();
            // Settings are looked up by the view data's runtime type and are loaded in both the
            // existing and the blank case.
            resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, user, resultViewData.GetType());

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }

                resultViewData.Cardinality = sourceEntity.Cardinality;
                resultViewData.Description = sourceEntity.Description;
                resultViewData.Name = sourceEntity.Instance.Name;

                // StereoType
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // Type
                if (sourceEntity.Type != null)
                {
                    resultViewData.TypeId = EntityService.GetEntityId(session, sourceEntity.Type);
                    resultViewData.TypeName = sourceEntity.Type.Instance.Name;
                }

                // The element view data is read at the full depth with the given entityType, not
                // at childDepth.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);

                // block
                if (sourceEntity.Block != null)
                {
                    // The owner id is the owning block; without one OwnerEntityId is left as is.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Block);
                }
            }
            else
            {
                // With no source property, the owner id comes from the parent, and the element
                // data below is initialized against that same parent.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        /// <summary>
        /// Writes the dialog data into the property. A null Name is replaced by an empty string on
        /// the view data itself before it is copied.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, ReferenceProperty targetEntity, ReferencePropertyDialogData sourceViewData)
        {
            if (sourceViewData.Name == null) { sourceViewData.Name = ""; }

            // This assignment is followed by one that loads the stereotype from StereoTypeId, and
            // that later value is the one left on the instance.
            targetEntity.Instance.StereoType = session.GetGlobalStereoTypeByType(typeof(ReferenceProperty));
            // Tab position settings are stored under the dialog's runtime type, the same key used
            // when reading them.
            SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());
            targetEntity.Cardinality = sourceViewData.Cardinality;
            targetEntity.Description = sourceViewData.Description;
            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            // Element data is applied only when the client sent it; otherwise the instance's
            // element fields stay unchanged.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            }

            session.SaveOrUpdate(targetEntity);
        }


        /// <summary>
        /// Creates an unsaved property attached to its parent. A Block becomes its owning block,
        /// any other IElement becomes its instance parent, and a wrapper is unwrapped and retried.
        /// Anything else yields null, and a null parent throws on GetType.
        /// </summary>
        protected override ReferenceProperty CreateEntity(RiaSession session, object parentEntity)
        {
            ReferenceProperty entity = null;

            if (parentEntity is Block)
            {
                var block = (Block)parentEntity;
                entity = new ReferenceProperty(session);
                entity.Block = block;
            }
            else if (parentEntity is IElement)
            {
                var parentElement = (IElement)parentEntity;
                entity = new ReferenceProperty(session);
                entity.Instance.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper parent is unwrapped and this method decides what to create for the
                // wrapped instance.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return entity;
        }


        /// <summary>
        /// Reads a revision the way CopyFromEntity reads a live property, but without the
        /// aggregation flag, tab settings or owner id. The element view data is queried without an
        /// entity type, and a null revision leaves the data untouched.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ReferencePropertyDialogData resultViewData, object parentEntity, ReferencePropertyRevision sourceEntity, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
        {
            var childDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }

                resultViewData.Cardinality = sourceEntity.Cardinality;
                resultViewData.Description = sourceEntity.Description;
                resultViewData.Name = sourceEntity.Instance.Name;

                // StereoType
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // Type
                if (sourceEntity.Type != null)
                {
                    resultViewData.TypeId = EntityService.GetEntityId(session, sourceEntity.Type);
                    resultViewData.TypeName = sourceEntity.Type.Instance.Name;
                }

                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, depth, filter);
            }
        }

    }


}
