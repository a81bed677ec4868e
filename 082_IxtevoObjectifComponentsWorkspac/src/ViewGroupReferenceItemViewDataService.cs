using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
    /// <summary>
    /// ViewGroupReferenceItemViewDataService
    /// </summary>
    public class ViewGroupReferenceItemViewDataService : EntityViewDataServiceBase
        <ViewGroupReferenceItemViewData, ViewGroupReferenceItem>
    {
        /// <summary>
        /// Copies from entity.
        /// </summary>
        /// <param name="session">Server session.</param>
        /// <param name="resultViewData">The view data.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <param name="sourceEntity">The source entity.</param>
        /// <param name="entityType">Type of the entity.</param>
        /// <param name="depth">The depth.</param>
        /// <param name="filter">The filter.</param>
        protected override void CopyFromEntity(RiaSession session, ViewGroupReferenceItemViewData resultViewData,
            object parentEntity, ViewGroupReferenceItem sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            IEnumerable<KeyValuePair<object, Type>> elements =
                new List<KeyValuePair<object, Type>>();
            if (sourceEntity != null)
            {
                // The referenced elements are loaded first, since their entity and type pairs are
                // needed to build the ReferencedElements collection below.
                elements = ViewDataServiceFactory.LoadExtendingEntities
                    <ViewGroupReferenceItemViewData>
                    (session, "ReferencedElements", sourceEntity, filter);
            }

            //now that the viewdatas are
            //known we can fill in the viewdata properties from the ecore
            //entity.
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    // add grand child cout for depth 1.
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    // Counts are computed only at depth 1 and passed to the referenced element
                    // query; at other depths null is passed.
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                if (sourceEntity.Instance.ElementPosition != null)
                {
                    resultViewData.ElementPositionId =
                        EntityService.GetEntityId(session, sourceEntity.Instance.ElementPosition);
                    resultViewData.Position = sourceEntity.Instance.ElementPosition.Position;
                }

                resultViewData.ReferencedElements = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(
                    session, elements, depth, filter, grandChildCounts);

                if (sourceEntity.ParentViewGroup != null)
                {
                    resultViewData.OwnerEntityId =
                        EntityService.GetEntityId(session, sourceEntity.ParentViewGroup);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Copies to entity.
        /// </summary>
        /// <param name="session">Server session.</param>
        /// <param name="targetEntity">The target entity.</param>
        /// <param name="sourceViewData">The source view data.</param>
        protected override void CopyToEntity(RiaSession session, ViewGroupReferenceItem targetEntity,
            ViewGroupReferenceItemViewData sourceViewData)
        {
            // Fills in defaults for a new item: the global stereotype for this type, an empty
            // name, and the view group taken from OwnerEntityId.
            if (targetEntity.StereoType == null)
            {
                targetEntity.StereoType =
                    session.GetGlobalStereoTypeByType(typeof(ViewGroupReferenceItem));
            }

            if (targetEntity.Name == null)
            {
                targetEntity.Name = string.Empty;
            }

            if (targetEntity.ViewGroup == null)
            {
                targetEntity.ViewGroup = EntityService.QueryEntity<ViewGroup>(
                    session, sourceViewData.OwnerEntityId);
            }

            // The server element is set only once, from the first referenced element; later saves
            // never change it, and an empty list leaves it unset.
            if (targetEntity.Instance.ServerElement == null && sourceViewData.ReferencedElements.Items.Count > 0)
            {
                //first time assignment of server item.
                targetEntity.Instance.ServerElement =
                    EntityService.QueryEntity<IElement>(
                        session, sourceViewData.ReferencedElements.Items.First().EntityId);
            }

            // A transient entity is saved first so the position created by SetPosition is tied to
            // a persisted instance. Negative positions are clamped to 0.
            if (targetEntity.Instance.ElementPosition == null)
            {
                //setup the element position object
                //for the iremovablechild/positionable
                //interface

                //if this is a transient entity then do an initial save
                //so that the element position when saved
                //has an association with this transient instance
                if (targetEntity.IsEntityTransient)
                {
                    session.SaveOrUpdate(targetEntity);
                }

                targetEntity.Instance.SetPosition(Math.Max(0, sourceViewData.Position));
            }

            // If the client sent no position id, the id of the current position is used, so the
            // comparison below sees them as equal.
            if (sourceViewData.ElementPositionId == null)
            {
                sourceViewData.ElementPositionId =
                    EntityService.GetEntityId(session, targetEntity.Instance.ElementPosition);
            }
            //at this point we either have an existing item and want
            //to update only the position relative to existing element
            //or a new item where we had a request to add and reposition at the same time
            //in the case of saving setupsubentities for objif gui requests these two cases are the same
            var originalElementPositionId = targetEntity.Instance.ElementPosition == null
                ? null
                : EntityService.GetEntityId(session, targetEntity.Instance.ElementPosition);

            // Branches in order: no id clears the position; an id that differs even ignoring
            // versions loads that position; the same id updates the number in place.
            if (sourceViewData.ElementPositionId == null)
            {
                //position object entity was deleted? //should never happen.
                targetEntity.Instance.ElementPosition = null;
            }
            else if (!sourceViewData.ElementPositionId.EqualsIgnoreVersion(originalElementPositionId))
            {
                // the position object id's are not equal,
                // this happens when delete and insert operations occur in one batch.
                // the delete operation for the old view group reference is executed first,
                // then we replace the removed position of the previously deleted
                // view group reference with the position identified by datagridviewitem position id
                targetEntity.Instance.ElementPosition =
                    EntityService.QueryEntity<ElementPosition>(
                        session, sourceViewData.ElementPositionId);
            }
            else if (originalElementPositionId == sourceViewData.ElementPositionId)
            {
                //there already is a position object
                //so we just update the position number
                //which changes our ordering in the view.
                targetEntity.Instance.ElementPosition.Position = sourceViewData.Position;
                session.SaveOrUpdate(targetEntity.Instance.ElementPosition);
            }
            else
            {
                // this should never happen as long as we are consistent
                // with the guarantee that child position id's will be the clients ids.
                throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
            }

            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Creates a new instance of the entityType with the supplied parentEntity
        /// setup as the parent entity associated with the new instance.
        /// </summary>
        /// <param name="session">Server session.</param>
        /// <param name="parentEntity">The parent entity.</param>
        /// <returns>A new instance of the entity type.</returns>
        protected override ViewGroupReferenceItem CreateEntity(RiaSession session, object parentEntity)
        {
            ViewGroupReferenceItem result = null;

            // Parent resolution mirrors the organization service: a ViewGroup becomes
            // ParentViewGroup, an IElement becomes the instance parent, and a wrapper recurses.
            if (parentEntity is ViewGroup)
            {
                var parent = (ViewGroup) parentEntity;
                result = new ViewGroupReferenceItem(session);
                result.ParentViewGroup = parent;
            }
            else if (parentEntity is IElement)
            {
                var namedElement = (IElement)parentEntity;
                result = new ViewGroupReferenceItem(session);
                result.Instance.Parent = namedElement;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
}
