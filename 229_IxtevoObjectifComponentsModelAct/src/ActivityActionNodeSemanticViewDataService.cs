/*
 * Maps activity action nodes between ModelActivityElement entities, their stored revisions and
 * ActivityActionNodeSemanticViewData. On the read side, related entities such as the called
 * activity, stereotype, owner and refining diagram are turned into ids through EntityService in
 * the caller's session. On the write side, those ids are resolved back into entities before the
 * element is saved. A new node is first attached to its parent by the two-argument CreateEntity,
 * and the three-argument overload then marks it as an action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityCommon;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    /// <summary>
    /// Provides services for reading, copying and saving the ActivityActionNodeSemanticViewData
    /// </summary>
    public class ActivityActionNodeSemanticViewDataService : EntityAndRevisionViewDataServiceBase<ActivityActionNodeSemanticViewData, ModelActivityElement, ModelActivityElementRevision>
    {
        /// <summary>
        /// Reads a live element into the view data. When sourceEntity is null but a parent is
        /// given, only OwnerEntityId is set, from the parent. When both are null, the view data is
        /// left untouched.
        /// </summary>
        protected override void CopyFromEntity(
            RiaSession session, ActivityActionNodeSemanticViewData resultViewData, 
            object parentEntity, ModelActivityElement sourceEntity, Type entityType,
            Int32 depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // Only the first refining diagram is exposed, as an id. The query runs once for
                // Any() and again for First(). Nothing is set when the element has no refining
                // diagram.
                if (sourceEntity.GetRefiningActivityDiagram(session).Any())
                    resultViewData.RefiningActivityDiagramId = EntityService.GetEntityId(session, sourceEntity.GetRefiningActivityDiagram(session).First());
                
                // The derived-block flag is filled only for live entities; CopyFromEntityRevision
                // does not set it.
                resultViewData.HasDerivedBlocks = sourceEntity.HasDerivedBlocks(session);
            }
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Note = sourceEntity.Note;

                // Related entities are exposed by id, resolved in the same session. A null
                // reference leaves the id field unset rather than clearing it.
                if (sourceEntity.CalledModelActivity != null) {
                    resultViewData.CalledModelActivityId = EntityService.GetEntityId(session, sourceEntity.CalledModelActivity);
                }

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else if (parentEntity != null)
            {
                // There is no entity yet, so the parent supplied by the caller gives the owner id.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Writes the edited name, note, called activity and refining-diagram link back and saves
        /// the element. Stereotype and owner are not changed here.
        /// </summary>
        protected override void CopyToEntity(
            RiaSession session, ModelActivityElement targetEntity, 
            ActivityActionNodeSemanticViewData sourceViewData)
        {
            // Query-only view data returns here, which skips every write, the revision and the
            // save.
            if (sourceViewData.IsQueryOnly)
                return;            
            
            // A name change schedules an automatic revision when the transaction commits. The
            // comparison uses the incoming name before null is turned into an empty string.
            // Changes to other fields do not trigger a revision in this method.
            if (targetEntity.Name != sourceViewData.Name)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, targetEntity);
            }

            // A null name is stored as an empty string. The view data object is changed too, so
            // the caller sees the normalized value.
            if (sourceViewData.Name == null)
                sourceViewData.Name = "";

            // The link is kept on the diagram side: the diagram named by the id gets this element
            // as its refined element. A null id leaves any existing link in place.
            if (sourceViewData.RefiningActivityDiagramId != null)
            {
                EntityService.QueryEntity<ActivityDiagram>(session, sourceViewData.RefiningActivityDiagramId).RefinedModelActivityElement = targetEntity;
            }

            targetEntity.Name = sourceViewData.Name;
            targetEntity.Note = sourceViewData.Note;
            // Unlike the refining diagram, the called activity is reassigned from its id on every
            // save.
            targetEntity.CalledModelActivity = EntityService.QueryEntity<ModelActivity>(session, sourceViewData.CalledModelActivityId);

            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Creates the element under the parent through the two-argument overload. It then marks
        /// the element as an action and attaches the global action stereotype, looked up by name in
        /// the session.
        /// </summary>
        protected override ModelActivityElement CreateEntity(RiaSession session, 
            object parentEntity, ActivityActionNodeSemanticViewData sourceViewData)
        {
            ModelActivityElement newElement = CreateEntity(session, parentEntity);
            newElement.Kind = ActivityElementKind.Action;
            newElement.StereoType = session.GetGlobalStereoTypeByName(STEREOTYPE.MODEL_ACTIVITY_ACTION);

            return newElement;
        }

        /// <summary>
        /// Chooses how to attach a new element from the parent's runtime type. Returns null when no
        /// branch matches.
        /// </summary>
        protected override ModelActivityElement CreateEntity(RiaSession session, object parentEntity)
        {
            ModelActivityElement newElement = null;

            // ModelActivity is tested first, so a parent that also implements IElement is linked
            // through the ModelActivity property rather than through owned elements.
            if (parentEntity is ModelActivity)
            {
                ModelActivity parentActivity = (ModelActivity)parentEntity;

                newElement = new ModelActivityElement();

                newElement.ModelActivity = parentActivity;
            }
            else if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;

                newElement = new ModelActivityElement();
                // Any other element takes the new node into its owned elements collection.
                parentElement.AddItemToOwnedElements(newElement);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the call repeats on its inner instance, so nested
                // wrappers are removed one level per call.
                newElement = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return newElement;
        }

        /// <summary>
        /// Fills the view data from a stored revision with only the name, note, called activity and
        /// stereotype. Owner, refining diagram and the derived-block flag are not read from
        /// revisions.
        /// </summary>
        protected override void CopyFromEntityRevision(
            RiaSession session, ActivityActionNodeSemanticViewData resultViewData, 
            object parentEntity, ModelActivityElementRevision sourceEntity, Int32 depth, 
            IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Note = sourceEntity.Note;

                if (sourceEntity.CalledModelActivity != null)
                {
                    resultViewData.CalledModelActivityId = EntityService.GetEntityId(session, sourceEntity.CalledModelActivity);
                }

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
            }
        }
    }
}
