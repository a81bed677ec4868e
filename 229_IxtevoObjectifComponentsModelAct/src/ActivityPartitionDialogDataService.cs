/*
 * Reads and writes the dialog data for an activity partition. CopyFromEntity loads the user's tab
 * position settings and copies the partition's name, note and dimension and external flags. It
 * also builds the element view data and a filtered collection of partition element view data. With
 * no partition, it sets only the owner id and an initialized element. CopyToEntity writes these
 * values back, persists the partition and then saves its owned partition elements, while creation
 * links a new partition to its parent and assigns the global partition stereotype.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityCommon;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    public class ActivityPartitionDialogDataService : EntityViewDataServiceBase<ActivityPartitionDialogData, ModelActivityPartition>
    {
        protected override void CopyFromEntity(RiaSession session, ActivityPartitionDialogData resultViewData,
            object parentEntity, ModelActivityPartition sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            var dbUser = session.GetDatabaseUser();
            // Tab position settings are keyed by database user and view-data type, and are loaded
            // even when no partition exists yet.
            resultViewData.TabPositionSettings = SettingsServices.GetTabPositionSettings(session, dbUser, resultViewData.GetType());


            if (sourceEntity != null)
            {
                GrandChildCounts childrenCounts = null;

                // At depth 1 the grandchild counts of this partition are fetched and handed to the
                // collection query; any deeper request passes null.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    childrenCounts = GetGrandChildCounts(session, entityId);
                }

                resultViewData.Name = sourceEntity.Name;
                resultViewData.IsDimension = sourceEntity.IsDimension;
                resultViewData.IsExternal = sourceEntity.IsExternal;
                resultViewData.Note = sourceEntity.Note;

                // Partition elements are narrowed by the request filters under the
                // PartitionElement key before being turned into view data.
                var filteredPartitionElements = GetItems(session, sourceEntity.PartitionElement, "PartitionElement", filter);

                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementViewData>(session, sourceEntity,
                    entityType, depth, filter);
                resultViewData.PartitionElements =
                    ViewDataServiceFactory.QueryViewDataCollection<ActivityPartitionElementViewData>(session,
                        filteredPartitionElements,
                        depth, filter, childrenCounts);

                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else
            {
                if (parentEntity != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);

                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementViewData>(session, parentEntity,
                    entityType, depth, filter);
            }
        }

        protected override void CopyToEntity(RiaSession session, ModelActivityPartition targetEntity,
            ActivityPartitionDialogData sourceViewData)
        {
            SettingsServices.UpdateViewSettings(session, sourceViewData.TabPositionSettings,
                sourceViewData.GetType());


            targetEntity.Name = sourceViewData.Name;
            targetEntity.IsDimension = sourceViewData.IsDimension;
            targetEntity.IsExternal = sourceViewData.IsExternal;
            targetEntity.Note = sourceViewData.Note;

            if (sourceViewData.Element != null)
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);

            // The partition is saved before SaveOwnedEntityList processes the dialog's
            // PartitionElements against its PartitionElement collection, so the owner is persisted
            // first.
            session.SaveOrUpdate(targetEntity);

            ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.PartitionElement,
                sourceViewData.PartitionElements);
        }

        /// <summary>
        /// Builds the partition through the parent-only overload, then assigns the global
        /// MODEL_ACTIVITY_PARTITION stereotype; sourceViewData is not read here.
        /// </summary>
        protected override ModelActivityPartition CreateEntity(RiaSession session, object parentEntity,
            ActivityPartitionDialogData sourceViewData)
        {
            var modelDiagramPartition = CreateEntity(session, parentEntity);

            modelDiagramPartition.StereoType = session.GetGlobalStereoTypeByName(STEREOTYPE.MODEL_ACTIVITY_PARTITION);

            return modelDiagramPartition;
        }

        /// <summary>
        /// Tests the parent in order, and the first match wins. A partition makes the new one its
        /// child through ParentPartition, an activity sets ModelActivity, another IElement adds it
        /// to its owned elements, and a domain wrapper is unwrapped and retried. Because partitions
        /// are tested before IElement, a partition parent is linked as a parent partition even if
        /// it is also an element. Any other parent gives null, and parentEntity must not be null.
        /// </summary>
        protected override ModelActivityPartition CreateEntity(RiaSession session, object parentEntity)
        {
            ModelActivityPartition entity = null;


            if (parentEntity is ModelActivityPartition)
            {
                var modelDiagramPartition = (ModelActivityPartition) parentEntity;

                entity = new ModelActivityPartition();
                entity.ParentPartition = modelDiagramPartition;
            }
            else if (parentEntity is ModelActivity)
            {
                var modelDiagram = (ModelActivity) parentEntity;

                entity = new ModelActivityPartition();
                entity.ModelActivity = modelDiagram;
            }
            else if (parentEntity is IElement)
            {
                var iElement = (IElement) parentEntity;

                entity = new ModelActivityPartition();
                iElement.AddItemToOwnedElements(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }

            return entity;
        }
    }
}
