/*
 * Moves ValueProperty data between the entity model and the ValuePropertyDialogData used by a
 * dialog. Reading loads the current user's tab layout and copies the default value, name,
 * description, stereotype and block value type. It nests an ElementViewData from
 * ViewDataServiceFactory and takes the owner from the property's Block or, for a new item, from
 * the parent. Writing defaults the stereotype, stores the tab layout, writes fields and the nested
 * element back, and saves. CreateEntity attaches a new property to a Block or element parent,
 * while the revision path reads fields without owner or tab layout.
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
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    public class ValuePropertyDialogDataService : EntityAndRevisionViewDataServiceBase<ValuePropertyDialogData, ValueProperty, ValuePropertyRevision>
    {
        protected override void CopyFromEntity(RiaSession session, ValuePropertyDialogData resultViewData, object parentEntity, ValueProperty sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // One level below the current depth, clamped at zero: depth 2 gives 1, and depth 0
            // gives 0 rather than -1.
            int grandChildDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                // This early value comes from BlockValueType.Name. When a source entity exists,
                // the block further down overwrites it with BlockValueType.Instance.Name, so the
                // dialog ends up with that value.
                if (sourceEntity.BlockValueType != null)
                {
                    resultViewData.BlockValueTypeName = sourceEntity.BlockValueType.Name;
                }
            }

            DatabaseUser user = session.GetDatabaseUser();

            // Tab positions are keyed by the user and by the runtime type of the view data. They
            // are loaded for new items too, before the null check below.
            resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, user, resultViewData.GetType());

            if (sourceEntity != null)
            {
                // Grandchild counts are fetched only for the top-level load at depth 1; nested
                // loads at other depths skip the query.
                if (depth == 1)
                {
                    EntityId id = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, id);
                }

                resultViewData.DefaultValue = sourceEntity.DefaultValue;
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.Description = sourceEntity.Description;

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.BlockValueType != null)
                {
                    resultViewData.BlockValueTypeId = EntityService.GetEntityId(session, sourceEntity.BlockValueType);
                    resultViewData.BlockValueTypeName = sourceEntity.BlockValueType.Instance.Name;
                }

                // The nested element data uses the same entityType, depth and filter as this load.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, entityType, depth, filter);

                // The owner is the Block holding the property; without a Block, OwnerEntityId
                // stays unset.
                if (sourceEntity.Block != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Block);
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
        /// The name and default value are copied as given, null included; only the stereotype gets
        /// a default. A filled-in StereoTypeId is written back onto sourceViewData itself.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, ValueProperty targetEntity, ValuePropertyDialogData sourceViewData)
        {
            if (sourceViewData.StereoTypeId == null)
            {
                // Falls back to the global stereotype registered for ValueProperty. This must run
                // before the stereotype lookup below, which reads StereoTypeId.
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByType(typeof(ValueProperty)));
            }

            // Save View Settings
            SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings, sourceViewData.GetType());

            targetEntity.DefaultValue = sourceViewData.DefaultValue;
            targetEntity.Instance.Name = sourceViewData.Name;
            // The value type is looked up by the id the dialog holds, replacing whatever the
            // entity referenced before.
            targetEntity.BlockValueType = EntityService.QueryEntity<BlockValueType>(session, sourceViewData.BlockValueTypeId);
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            targetEntity.Description = sourceViewData.Description;

            // The element part is written only when the dialog sent one; otherwise the entity's
            // element data is kept.
            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity.Instance, sourceViewData.Element);
            }

            // The entity is saved only after every field and the nested element have been applied.
            session.SaveOrUpdate(targetEntity);
        }


        /// <summary>
        /// The branches are tested in order, so a parent that is both a Block and an IElement
        /// becomes the property's Block.
        /// </summary>
        protected override ValueProperty CreateEntity(RiaSession session, object parentEntity)
        {
            ValueProperty entity = null;

            if (parentEntity is Block)
            {
                Block parentBlock = (Block)parentEntity;
                entity = new ValueProperty(session);
                entity.Block = parentBlock;
            }
            else if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;
                entity = new ValueProperty(session);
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
        /// Reads the same fields from a revision snapshot but sets no owner and no tab settings.
        /// The element is queried without an entityType argument.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ValuePropertyDialogData resultViewData, object parentEntity, ValuePropertyRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            int grandChildDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId id = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, id);
                }

                resultViewData.DefaultValue = sourceEntity.DefaultValue;
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.Description = sourceEntity.Description;

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.BlockValueType != null)
                {
                    resultViewData.BlockValueTypeId = EntityService.GetEntityId(session, sourceEntity.BlockValueType);
                    resultViewData.BlockValueTypeName = sourceEntity.BlockValueType.Instance.Name;
                }

                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity.Instance, depth, filter);
            }
        }
    }
}
