/*
 * Moves BlockValueTypeProperty data between the entity model and the
 * BlockValueTypePropertyDialogData shown in a dialog. Reading loads the current user's tab layout
 * and copies the name, description, value type and stereotype. It also nests an ElementViewData
 * from ViewDataServiceFactory, built with the same depth and filter. Writing fills defaults for
 * the name and stereotype, stores the tab layout, writes the fields and nested element back, and
 * saves. CreateEntity attaches a new property to a BlockValueType or element parent, while the
 * revision path reads fields without owner or tab layout.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
    using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
    using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using System;
    using System.Collections.Generic;

    public class BlockValueTypePropertyDialogDataService : EntityAndRevisionViewDataServiceBase<BlockValueTypePropertyDialogData, BlockValueTypeProperty, BlockValueTypePropertyRevision>
    {
        protected override void CopyFromEntity(RiaSession session, BlockValueTypePropertyDialogData resultViewData, object parentEntity, BlockValueTypeProperty sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // One level shallower than the current depth and clamped at zero: depth 3 gives 2, and
            // depth 0 gives 0 rather than -1.
            int grandChildDepth = Math.Max(0, depth - 1);
            DatabaseUser user = session.GetDatabaseUser();

            // Tab positions are keyed by the user and by the runtime type of the view data. They
            // are loaded even for a new item that has no source entity.
            resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, user, resultViewData.GetType());

            if (sourceEntity != null)
            {
                // Grandchild counts are requested only for the top-level load at depth 1, so
                // nested loads at other depths skip this query.
                if (depth == 1)
                {
                    EntityId id = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, id);
                }

                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.Description = sourceEntity.Description;

                if (sourceEntity.BlockValueType != null)
                {
                    resultViewData.BlockValueTypeId = EntityService.GetEntityId(session, sourceEntity.BlockValueType);
                    resultViewData.BlockValueTypeName = sourceEntity.BlockValueType.Instance.Name;
                }


                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);

                // The owner is the parent value type; a property without one leaves OwnerEntityId
                // unset.
                if (sourceEntity.ParentBlockValueType != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentBlockValueType);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // For a new item, the element part is initialized against the parent, so the
                // dialog has element data before the property exists.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        /// <summary>
        /// Writes dialog values into the entity and persists it. sourceViewData itself is modified
        /// when the name or stereotype is missing, so the caller sees the filled values.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, BlockValueTypeProperty targetEntity, BlockValueTypePropertyDialogData sourceViewData)
        {
            // A null name becomes an empty string, so the entity's instance never receives null as
            // its name.
            if (sourceViewData.Name == null)
            {
                sourceViewData.Name = string.Empty;
            }

            // Without a chosen stereotype, the global stereotype registered for
            // BlockValueTypeProperty is used. This must run before the stereotype lookup below,
            // which reads StereoTypeId.
            if (sourceViewData.StereoTypeId == null)
            {
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByType(typeof(BlockValueTypeProperty)));
            }

            // Save View Settings
            SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());

            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            targetEntity.BlockValueType = EntityService.QueryEntity<BlockValueType>(session, sourceViewData.BlockValueTypeId);
            targetEntity.Description = sourceViewData.Description;

            // The element part is written only when the dialog sent one; otherwise the entity's
            // element data is left as it was.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            }

            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// The branches are tested in order, so a parent that is both a BlockValueType and an
        /// IElement takes the first branch.
        /// </summary>
        protected override BlockValueTypeProperty CreateEntity(RiaSession session, object parentEntity)
        {
            BlockValueTypeProperty entity = null;

            if (parentEntity is BlockValueType)
            {
                BlockValueType parentBlockValueType = (BlockValueType)parentEntity;
                entity = new BlockValueTypeProperty(session);
                entity.ParentBlockValueType = parentBlockValueType;
            }
            else if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;
                entity = new BlockValueTypeProperty(session);
                entity.Instance.Parent = parentElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            

            // Null is returned when the parent matches none of the three cases.
            return entity;
        }

        /// <summary>
        /// Reads the same fields from a revision snapshot but sets no owner and no tab settings. It
        /// queries the element without an entityType argument.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, BlockValueTypePropertyDialogData resultViewData, object parentEntity, BlockValueTypePropertyRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int grandChildDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {

                if (depth == 1)
                {
                    EntityId id = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, id);
                }
                resultViewData.Name = sourceEntity.Instance.Name;

                resultViewData.Description = sourceEntity.Description;

                if (sourceEntity.BlockValueType != null)
                {
                    resultViewData.BlockValueTypeId = EntityService.GetEntityId(session, sourceEntity.BlockValueType);
                    resultViewData.BlockValueTypeName = sourceEntity.BlockValueType.Instance.Name;
                }


                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, depth, filter);
            }
        }
    }
}
