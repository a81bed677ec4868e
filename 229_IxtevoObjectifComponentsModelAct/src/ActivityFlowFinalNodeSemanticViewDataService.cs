/*
 * Maps flow final nodes between ModelActivityElement entities or revisions and
 * ActivityFlowFinalNodeSemanticViewData. Reads fill name, note, stereotype id and name, and owner
 * id. Writes push back only name and note and then save. Creation builds the element under its
 * parent first, then sets the flow-final kind and the global flow-final stereotype.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityCommon;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    public class ActivityFlowFinalNodeSemanticViewDataService : EntityAndRevisionViewDataServiceBase<ActivityFlowFinalNodeSemanticViewData, ModelActivityElement, ModelActivityElementRevision>
    {
        /// <summary>
        /// The owner id comes from the entity's Owner when an entity exists, else from
        /// parentEntity. Both are skipped when null, leaving OwnerEntityId as it was.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ActivityFlowFinalNodeSemanticViewData resultViewData, object parentEntity, ModelActivityElement sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Note = sourceEntity.Note;
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }

        protected override void CopyToEntity(RiaSession session, ModelActivityElement targetEntity, ActivityFlowFinalNodeSemanticViewData sourceViewData)
        {
            // Query-only view data never reach the entity or the session.
            if (sourceViewData.IsQueryOnly)
            {
                return;
            }

            // ReSharper disable once ConditionIsAlwaysTrueOrFalse
            if (sourceViewData.Name == null)
            {
                sourceViewData.Name = "";
            }

            // Only name and note flow back; the stereotype shown on read is not editable through
            // this method.
            targetEntity.Name = sourceViewData.Name;
            targetEntity.Note = sourceViewData.Note;

            session.SaveOrUpdate(targetEntity);
        }

        protected override ModelActivityElement CreateEntity(RiaSession session, object parentEntity, ActivityFlowFinalNodeSemanticViewData sourceViewData)
        {
            // Order matters: the parent link is made first, then kind and stereotype are applied
            // to that same element.
            ModelActivityElement entity = CreateEntity(session, parentEntity);

            // Distinguishes this node from other elements that share the ModelActivityElement
            // type.
            entity.Kind = ActivityElementKind.Control_Flow_Final;
            entity.StereoType = session.GetGlobalStereoTypeByName(STEREOTYPE.MODEL_ACTIVITY_FLOW_FINAL);

            return entity;
        }

        protected override ModelActivityElement CreateEntity(RiaSession session, object parentEntity)
        {
            ModelActivityElement result = null;

            // Each parent type takes a different route. A ModelActivity is set on the element. An
            // IElement adds the element to its owned elements. A wrapper is unwrapped and retried.
            if (parentEntity is ModelActivity)
            {
                ModelActivity parentActivity = (ModelActivity)parentEntity;

                result = new ModelActivityElement();

                result.ModelActivity = parentActivity;
            }
            else if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;

                result = new ModelActivityElement();

                parentElement.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Recursion unwraps one wrapper per call until a ModelActivity or IElement is
                // reached or no case matches.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }

        /// <summary>
        /// Mirrors CopyFromEntity but sets no owner id and ignores parentEntity, so a null revision
        /// leaves the view data untouched.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ActivityFlowFinalNodeSemanticViewData resultViewData, object parentEntity, ModelActivityElementRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Note = sourceEntity.Note;

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
            }
        }
    }
}
