/*
 * Maps object nodes between ModelActivityElement entities, their revisions and
 * ActivityObjectNodeSemanticViewData. Reads copy the name, multiplicity flag, object state, note,
 * the object's class id and the stereotype. The owner id comes from the entity or, for a node that
 * does not exist yet, from the parent. CopyToEntity writes these fields back, schedules a revision
 * when the name changes and saves in the same session. New nodes come from the two-argument
 * CreateEntity, which attaches them to their parent, and are then marked as objects with the
 * global object stereotype.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityCommon;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewDataServices
{
    /// <summary>
    /// Provides services for reading, copying and saving the ActivityObjectNodeSemanticViewData
    /// </summary>
    public class ActivityObjectNodeSemanticViewDataService : EntityAndRevisionViewDataServiceBase<ActivityObjectNodeSemanticViewData, ModelActivityElement, ModelActivityElementRevision>
    {
        /// <summary>
        /// With no sourceEntity, only OwnerEntityId is filled, from parentEntity when one is given.
        /// When both are null, the view data is untouched.
        /// </summary>
        protected override void CopyFromEntity(
            RiaSession session, ActivityObjectNodeSemanticViewData resultViewData, 
            object parentEntity, ModelActivityElement sourceEntity, Type entityType, 
            Int32 depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.ObjectIsMultiple = sourceEntity.ObjectIsMultiple;
                resultViewData.ObjectState = sourceEntity.ObjectState;
                resultViewData.Note = sourceEntity.Note;

                // The object's class is exposed by id; a null class leaves ObjectClassId unset.
                if (sourceEntity.ObjectClass != null) {
                    resultViewData.ObjectClassId = EntityService.GetEntityId(session, sourceEntity.ObjectClass);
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
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Writes the name, class, multiplicity, state and note back and saves. Stereotype and
        /// owner are read but not written here.
        /// </summary>
        protected override void CopyToEntity(
            RiaSession session, ModelActivityElement targetEntity, 
            ActivityObjectNodeSemanticViewData sourceViewData)
        {
            // Query-only view data returns before the revision check, any write or the save.
            if (sourceViewData.IsQueryOnly)
                return;            
            
            // A name change schedules an automatic revision at transaction commit. The comparison
            // uses the incoming name before null is normalized, and other field changes do not
            // trigger one here.
            if (targetEntity.Name != sourceViewData.Name)
            {
                CreateRevisionService.CreateAutoRevisionOnTransactionCommit(session, targetEntity);
            }

            // A null name is stored as an empty string, and the view data object is updated to
            // match.
            if (sourceViewData.Name == null)
                sourceViewData.Name = "";
            targetEntity.Name = sourceViewData.Name;

            // The class is reassigned from ObjectClassId on every save, resolved as IClass through
            // the session.
            targetEntity.ObjectClass = EntityService.QueryEntity<IClass>(session, sourceViewData.ObjectClassId);

            targetEntity.ObjectIsMultiple = sourceViewData.ObjectIsMultiple;
            targetEntity.ObjectState = sourceViewData.ObjectState;
            targetEntity.Note = sourceViewData.Note;

            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Builds the node through the two-argument overload. It then marks the node with the
        /// Object kind and the global object stereotype looked up by name.
        /// </summary>
        protected override ModelActivityElement CreateEntity(RiaSession session, 
            object parentEntity, ActivityObjectNodeSemanticViewData sourceViewData)
        {
            ModelActivityElement newElement = CreateEntity(session, parentEntity);
            newElement.Kind = ActivityElementKind.Object;
            newElement.StereoType = session.GetGlobalStereoTypeByName(STEREOTYPE.MODEL_ACTIVITY_OBJECT);

            return newElement;
        }

        /// <summary>
        /// Attaches a new element according to the parent's runtime type. Returns null when no
        /// branch matches.
        /// </summary>
        protected override ModelActivityElement CreateEntity(RiaSession session, 
            object parentEntity)
        {
            ModelActivityElement newElement = null;

            // ModelActivity is tested before IElement, so a parent of both kinds is linked through
            // the ModelActivity property.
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
                // A wrapper is unwrapped and the method recurses on its inner instance, one
                // wrapper level per call.
                newElement = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return newElement;
        }

        /// <summary>
        /// Copies the same fields as CopyFromEntity, except the owner id, which is not read from
        /// revisions.
        /// </summary>
        protected override void CopyFromEntityRevision(
            RiaSession session, ActivityObjectNodeSemanticViewData resultViewData, 
            object parentEntity, ModelActivityElementRevision sourceEntity, Int32 depth, 
            IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.ObjectIsMultiple = sourceEntity.ObjectIsMultiple;
                resultViewData.ObjectState = sourceEntity.ObjectState;
                resultViewData.Note = sourceEntity.Note;

                if (sourceEntity.ObjectClass != null) {
                    resultViewData.ObjectClassId = EntityService.GetEntityId(session, sourceEntity.ObjectClass);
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
