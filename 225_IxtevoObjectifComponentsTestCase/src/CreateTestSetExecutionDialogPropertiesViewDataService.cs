/*
 * Maps an Artifact to and from the properties part of the create test set execution dialog. When
 * an artifact exists, CopyFromEntity queries four sub views from it and records its owner's id.
 * Without one, it initialises the same sub views from the parent and uses the parent's id as the
 * owner. AfterCopyFromEntity then narrows the offered stereotypes to the "TestSetExecution" branch
 * and preselects it. CopyToEntity writes the name and three sub views back and saves, and
 * CreateEntity makes a new Artifact under an IElement parent.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices
{
    public class CreateTestSetExecutionDialogPropertiesViewDataService : EntityViewDataServiceBase<CreateTestSetExecutionDialogPropertiesViewData, Artifact>
    {
        protected override void CopyFromEntity(RiaSession session, CreateTestSetExecutionDialogPropertiesViewData resultViewData, object parentEntity, Artifact sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            int childrenDepth = Math.Max(0, depth - 1);
            if (sourceEntity != null)
            {
                if (depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    GetGrandChildCounts(session, entityId);
                }
               
                // Existing artifact: the view is read from the stored entity.
                resultViewData.Name = sourceEntity.Name;

                // Sub views get the same depth as this view, not one less, so they are loaded to
                // the same level.
                resultViewData.Element = ViewDataServiceFactory.QueryViewData<ElementStateViewData>(session, sourceEntity, entityType, depth, filter);
                resultViewData.ElementVariation = ViewDataServiceFactory.QueryViewData<ElementVariationViewData>(session, sourceEntity, entityType, depth, filter);
                resultViewData.ElementVariationConfigurationView = ViewDataServiceFactory.QueryViewData<ElementVariationConfigurationViewData>(session, sourceEntity, entityType, depth, filter);
                resultViewData.ElementDialogHistoryView = ViewDataServiceFactory.QueryViewData<ElementDialogHistoryViewData>(session, sourceEntity, entityType, depth, filter);

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                // No artifact yet, which is the create case: the parent, if any, becomes the owner
                // of the new artifact.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                // InitViewData starts each sub view from the parent instead of querying it from an
                // entity, and the parent may be null here.
                resultViewData.Element = ViewDataServiceFactory.InitViewData<ElementStateViewData>(session, parentEntity, entityType, depth, filter);
                resultViewData.ElementVariation = ViewDataServiceFactory.InitViewData<ElementVariationViewData>(session, parentEntity, entityType, depth, filter);
                resultViewData.ElementVariationConfigurationView = ViewDataServiceFactory.InitViewData<ElementVariationConfigurationViewData>(session, parentEntity, entityType, depth, filter);
                resultViewData.ElementDialogHistoryView = ViewDataServiceFactory.InitViewData<ElementDialogHistoryViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        /// <summary>
        /// Writes the dialog back onto the artifact. Each sub view is applied only when it is set,
        /// so a view data that carries only the name leaves the other aspects of the artifact as
        /// they were. The dialog history view is read in CopyFromEntity but is not written back
        /// here.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, Artifact targetEntity, CreateTestSetExecutionDialogPropertiesViewData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;

            if (sourceViewData.Element != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.Element);
            }

            if (sourceViewData.ElementVariation != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.ElementVariation);
            }

            if (sourceViewData.ElementVariationConfigurationView != null)
            {
                ViewDataServiceFactory.UpdateViewData(session, targetEntity, sourceViewData.ElementVariationConfigurationView);
            }

            // Saved once, after the name and every sub view update have been applied.
            session.SaveOrUpdate(targetEntity);

        }

        /// <summary>
        /// An IElement parent gets a new Artifact linked through ArtifactParent. A wrapper is
        /// unwrapped and handled again by recursion, so a wrapper around an IElement gives the same
        /// result. Any other parent type returns null. A null parent fails the first test and then
        /// throws at GetType.
        /// </summary>
        protected override Artifact CreateEntity(RiaSession session, object parentEntity)
        {
            Artifact createdEntity = null;

            if (parentEntity is IElement)
            {
                IElement element = (IElement)parentEntity;

                createdEntity = new Artifact();
                createdEntity.ArtifactParent = element;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                createdEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return createdEntity;
        }

        protected override void AfterCopyFromEntity(RiaSession session, CreateTestSetExecutionDialogPropertiesViewData resultViewData, object parentEntity, Artifact sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Expects Element and its AvailableStereoTypes to be set. If no stereotype is named
            // "TestSetExecution", the list is left as it is and nothing is preselected.
            var stereoTypeViewData = resultViewData.Element.AvailableStereoTypes.Items.FirstOrDefault(s => s.Name == "TestSetExecution");

            if (stereoTypeViewData == null)
                return;

             // The items are copied first so that removing entries from Items does not change the
             // sequence being looped over.
             var itemsToRemove = resultViewData.Element.AvailableStereoTypes.Items.ToList();
                     foreach (var item in itemsToRemove)
                     {
                         // Keeps the stereotypes whose hierarchical id begins with the
                         // "TestSetExecution" id. With that id as "A.B", the entries "A.B" and
                         // "A.B.C" stay and "A.C" is removed.
                         if (!item.HierarchicalSuperStereoTypeId.StartsWith(stereoTypeViewData.HierarchicalSuperStereoTypeId))
                         {
                             resultViewData.Element.AvailableStereoTypes.Items.Remove(item);
                         }
                     }
            
            // The "TestSetExecution" stereotype itself passes the prefix test, so it is still in
            // the list when it is preselected.
            resultViewData.Element.StereoTypeId = stereoTypeViewData.EntityId;
        }

    }
}
