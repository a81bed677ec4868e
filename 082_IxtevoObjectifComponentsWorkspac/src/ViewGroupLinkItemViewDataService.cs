/*
 * Maps ViewGroupLinkItem entities to ViewGroupLinkItemViewData and back, and supplies link items
 * as extending entities of a pattern view group. Reading copies the icon, link, name, element
 * position and stereotype details from the item's Instance, plus the owning view group's id.
 * Writing copies the editable fields and switches the stereotype or element position when the view
 * data names a different one. Otherwise it updates the position in place, and it raises a version
 * conflict in the remaining case. Creation attaches the item to a view group or an element and
 * assigns the global stereotype registered for ViewGroupLinkItem.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServiceInterface;

    /// <summary>
    /// Implements a ViewDataService for ViewGroupLinkItem.
    /// </summary>
    public class ViewGroupLinkItemViewDataService : EntityViewDataServiceBase<ViewGroupLinkItemViewData, ViewGroupLinkItem>
    {
        /// <summary>
        /// Yields one pair per child link item, pairing each item with ViewGroupLinkItemViewData as
        /// its view-data type. Any other parent view-data type name, extension point or parent
        /// entity yields nothing. Because this is an iterator, the checks run only when the result
        /// is enumerated.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, System.Type>> LoadExtendingEntities(RiaSession session, System.Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas.PatternViewGroupViewData") && (extensionPointName == "GroupItems") && (parentEntity is ViewGroup))
            {
                // Child items pass through GetItems, together with the name
                // ChildViewGroupLinkItems and the filter, before they are yielded.
                foreach (ViewGroupLinkItem childViewGroupLinkItem in GetItems<ViewGroupLinkItem>(session, ((ViewGroup)parentEntity).GetChildViewGroupLinkItems(session), "ChildViewGroupLinkItems", filter))
                {
                    yield return new KeyValuePair<object, System.Type>(childViewGroupLinkItem, typeof(ViewGroupLinkItemViewData));
                }
            }
        }

        protected override void CopyFromEntity(
            RiaSession session,
            ViewGroupLinkItemViewData resultViewData,
            object parentEntity,
            ViewGroupLinkItem sourceEntity,
            System.Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // Instance is dereferenced without a null check throughout, so every source item
                // must have one.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
                }

                resultViewData.Icon = sourceEntity.Icon;
                resultViewData.Link = sourceEntity.Link;
                resultViewData.Name = sourceEntity.Instance.Name;

                // ElementPositionId and Position are filled only when the instance has an element
                // position; otherwise both keep the view data's existing values.
                if (sourceEntity.Instance.ElementPosition != null)
                {
                    resultViewData.ElementPositionId = EntityService.GetEntityId(session, sourceEntity.Instance.ElementPosition);
                    resultViewData.Position = sourceEntity.Instance.ElementPosition.Position;
                }

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // Without a parent view group, OwnerEntityId is left unset even though a source
                // item exists.
                if (sourceEntity.ParentViewGroup != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentViewGroup);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, ViewGroupLinkItem targetEntity, ViewGroupLinkItemViewData sourceViewData)
        {
            // A missing element position is created through SetPosition from the view data's
            // position, clamped to zero or more; for example, Position -3 becomes 0. A transient
            // item is saved before the position is set.
            if (targetEntity.Instance.ElementPosition == null)
            {
                if (targetEntity.IsEntityTransient)
                {
                    session.SaveOrUpdate(targetEntity);
                }

                targetEntity.Instance.SetPosition(System.Math.Max(0L, sourceViewData.Position));
            }

            // Ids that are missing in the view data are filled from the entity's current values,
            // which changes sourceViewData itself and makes the comparisons below see them as
            // unchanged.
            if (sourceViewData.ElementPositionId == null)
            {
                sourceViewData.ElementPositionId = EntityService.GetEntityId(session, targetEntity.Instance.ElementPosition);
            }

            if (sourceViewData.StereoTypeId == null)
            {
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session, targetEntity.Instance.StereoType);
            }

            targetEntity.Icon = sourceViewData.Icon;
            targetEntity.Link = sourceViewData.Link;
            targetEntity.Instance.Name = sourceViewData.Name;

            // Ids are compared with EqualsIgnoreVersion, so the stereotype is reloaded through
            // QueryEntity only when the view data names a different entity, not merely another
            // version.
            var targetStereoTypeId = targetEntity.Instance.StereoType == null ? null : EntityService.GetEntityId(session, targetEntity.Instance.StereoType);

            if (sourceViewData.StereoTypeId != null && !sourceViewData.StereoTypeId.EqualsIgnoreVersion(targetStereoTypeId))
            {
                targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            }

            var targetElementId = targetEntity.Instance.ElementPosition == null ? null : EntityService.GetEntityId(session, targetEntity.Instance.ElementPosition);

            // There are four cases. A null id clears the position. An id for a different entity
            // loads that position. An id that matches ignoring version and is also equal by ==
            // updates Position in place and saves the position. An id that matches only when the
            // version is ignored throws MultiUserException with EntityVersionConflict.
            if (sourceViewData.ElementPositionId == null)
            {
                targetEntity.Instance.ElementPosition = null;
            }
            else if (!sourceViewData.ElementPositionId.EqualsIgnoreVersion(targetElementId))
            {
                targetEntity.Instance.ElementPosition = EntityService.QueryEntity<ElementPosition>(session, sourceViewData.ElementPositionId);
            }
            else if (targetElementId == sourceViewData.ElementPositionId)
            {
                targetEntity.Instance.ElementPosition.Position = sourceViewData.Position;
                session.SaveOrUpdate(targetEntity.Instance.ElementPosition);
            }
            else
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            // The item itself is saved last, after the stereotype and position changes.
            session.SaveOrUpdate(targetEntity);
        }

        protected override ViewGroupLinkItem CreateEntity(RiaSession session, object parentEntity, ViewGroupLinkItemViewData sourceViewData)
        {
            var result = CreateEntity(session, parentEntity);

            // Overwrites any stereotype from the two-argument overload with the global one
            // registered for ViewGroupLinkItem, then takes the name from the view data. If that
            // overload returns null, this line throws.
            result.StereoType = session.GetGlobalStereoTypeByType(typeof(ViewGroupLinkItem));

            result.Name = sourceViewData.Name;

            return result;
        }

        protected override ViewGroupLinkItem CreateEntity(RiaSession session, object parentEntity)
        {
            ViewGroupLinkItem result = null;

            // A view-group parent becomes the item's ParentViewGroup, while an element parent
            // becomes Instance.Parent instead. A wrapper is unwrapped and retried, any other
            // parent gives null, and a null parent throws at GetType.
            if (parentEntity is ViewGroup)
            {
                var parentViewGroup = (ViewGroup)parentEntity;
                result = new ViewGroupLinkItem(session);
                result.ParentViewGroup = parentViewGroup;
            }
            else if (parentEntity is IElement)
            {
                var parentOwner = (IElement)parentEntity;
                result = new ViewGroupLinkItem(session);
                result.Instance.Parent = parentOwner;
            }
            else if (
                typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                var parentWrapper = (IDomainEntityWrapper)parentEntity;
                result = CreateEntity(session, parentWrapper.GetInstance());
            }

            return result;
        }
    }
}
