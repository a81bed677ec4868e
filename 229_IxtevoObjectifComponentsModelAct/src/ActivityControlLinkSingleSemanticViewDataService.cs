/*
 * Converts activity flows and their stored revisions to and from
 * ActivityControlLinkSingleSemanticViewData, the semantic half of a control link. Reading copies
 * name, guard and note, plus the id and name of the source element, target element and stereotype;
 * the live-entity path also fills the owner id. Writing resolves the element ids back to
 * ModelActivityElement entities, copies the text fields and saves the flow. Creation attaches the
 * new flow to a ModelActivity or IElement parent, unwrapping IDomainEntityWrapper parents first.
 * The view-data overload of CreateEntity then marks it as a control flow with the global
 * control-flow stereotype, which CopyToEntity never writes.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityCommon;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappersRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    public class ActivityControlLinkSingleSemanticViewDataService : EntityAndRevisionViewDataServiceBase<ActivityControlLinkSingleSemanticViewData, ModelActivityFlow, ModelActivityFlowRevision>
    {
        protected override void CopyFromEntity(RiaSession session, ActivityControlLinkSingleSemanticViewData resultViewData, Object parentEntity, ModelActivityFlow sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            // A null entity means view data is being prepared for a link that does not exist yet,
            // so only the owner is taken from the parent.
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Guard = sourceEntity.Guard;
                resultViewData.Note = sourceEntity.Note;

                // Each reference is optional: when one is null its id and name keep whatever the
                // view data already held instead of being cleared.
                if (sourceEntity.TargetModelActivityElement != null)
                {
                    resultViewData.TargetActivityElementId = EntityService.GetEntityId(session, sourceEntity.TargetModelActivityElement);
                    resultViewData.TargetActivityElementName = sourceEntity.TargetModelActivityElement.Name;
                }

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                if (sourceEntity.SourceModelActivityElement != null)
                {
                    resultViewData.SourceActivityElementId = EntityService.GetEntityId(session, sourceEntity.SourceModelActivityElement);
                    resultViewData.SourceActivityElementName = sourceEntity.SourceModelActivityElement.Name;
                }

                // Only this live-entity path sets OwnerEntityId; the revision copy below leaves it
                // unset.
                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else
            {
                if (parentEntity != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
    
        protected override void CopyToEntity(RiaSession session, ModelActivityFlow targetEntity, ActivityControlLinkSingleSemanticViewData sourceViewData)
        {
            // Query-only view data changes nothing and triggers no save.
            if (sourceViewData.IsQueryOnly) return;
      
            // Normalising here also changes the caller's view data, so after the save it shows an
            // empty string rather than null.
            if (sourceViewData.Name == null)
                sourceViewData.Name = "";

            targetEntity.Name = sourceViewData.Name;
            // Source and target are re-resolved from their ids on every write; the stereotype and
            // Kind are not written here, so they keep the values set at creation.
            targetEntity.TargetModelActivityElement = EntityService.QueryEntity<ModelActivityElement>(session, sourceViewData.TargetActivityElementId);
            targetEntity.SourceModelActivityElement = EntityService.QueryEntity<ModelActivityElement>(session, sourceViewData.SourceActivityElementId);
            targetEntity.Guard = sourceViewData.Guard;
            targetEntity.Note = sourceViewData.Note;

            session.SaveOrUpdate(targetEntity);
        }
  
        protected override ModelActivityFlow CreateEntity(RiaSession session, Object parentEntity, ActivityControlLinkSingleSemanticViewData sourceViewData)
        {
            var result = CreateEntity(session, parentEntity);

            // This overload adds the control-flow Kind and stereotype on top of the parent wiring
            // done by the overload below.
            result.Kind = ActivityFlowKind.ControlFlow;
            result.StereoType = session.GetGlobalStereoTypeByName(STEREOTYPE.MODEL_ACTIVITY_CONTROL_FLOW);

            return result;
        }

        protected override ModelActivityFlow CreateEntity(RiaSession session, Object parentEntity)
        {
            // Stays null when the parent matches none of the three cases below.
            ModelActivityFlow result = null;
      
            // ModelActivity is tested first, so a ModelActivity parent sets ModelActivity, not
            // Parent, even if it would also match IElement.
            if (parentEntity is ModelActivity)
            {
                var modelActivity = parentEntity as ModelActivity;

                result = new ModelActivityFlow ();
                result.ModelActivity = modelActivity;
            }
            else 
            if (parentEntity is IElement)
            {
                var element = parentEntity as IElement;

                result = new ModelActivityFlow ();
                result.Parent = element;
            }
            else 
            if (typeof (IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapper is unwrapped and the call recurses, so the outcome depends on the
                // wrapped instance's own type.
                result = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }

            return result;
        }

        protected override void CopyFromEntityRevision(RiaSession session, ActivityControlLinkSingleSemanticViewData resultViewData, Object parentEntity, ModelActivityFlowRevision sourceEntity, Int32 depth, IEnumerable<Filter> filter)
        {
            // Same mapping as CopyFromEntity minus the owner; a null revision leaves the view data
            // untouched.
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Guard = sourceEntity.Guard;
                resultViewData.Note = sourceEntity.Note;

                if (sourceEntity.TargetModelActivityElement != null)
                {
                    resultViewData.TargetActivityElementId = EntityService.GetEntityId(session, sourceEntity.TargetModelActivityElement);
                    resultViewData.TargetActivityElementName = sourceEntity.TargetModelActivityElement.Name;
                }

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                if (sourceEntity.SourceModelActivityElement != null)
                {
                    resultViewData.SourceActivityElementId = EntityService.GetEntityId(session, sourceEntity.SourceModelActivityElement);
                    resultViewData.SourceActivityElementName = sourceEntity.SourceModelActivityElement.Name;
                }
            }
        }
    }
}
