/*
 * Maps a separator item of a view group to view data and back. The item exposes an element through
 * Instance, and name, stereotype and position are read from and written to it. The owner id comes
 * from the item's ViewGroup. CopyToEntity first fills missing values on both the entity and the
 * view data: stereotype, name, view group, stereotype fields and an initial position. It then
 * writes the view data onto the entity and saves. The static LoadExtendingEntities supplies
 * separators as "GroupItems" children of a pattern view group.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewDatas;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
    using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using System;
    using System.Collections.Generic;

    public class ViewGroupSeparatorItemViewDataService : EntityViewDataServiceBase<ViewGroupSeparatorItemViewData, ViewGroupSeparatorItem>
    {
        /// <inheritdoc/>
        protected override void CopyFromEntity(RiaSession session, ViewGroupSeparatorItemViewData resultViewData, object parentEntity, ViewGroupSeparatorItem sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The stereotype hierarchy is computed from the instance's stereotype and only when
            // one is set.
            if (null != sourceEntity && null != sourceEntity.Instance.StereoType)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.Instance.StereoType.GetStereoTypeHierarchy(session);
            }

            if (null != sourceEntity)
            {
                resultViewData.Name = sourceEntity.Instance.Name;
                // Position id and position number are filled only when the element has a position
                // object.
                if (null != sourceEntity.Instance.ElementPosition)
                {
                    resultViewData.ElementPositionId = sourceEntity.Instance.ElementPosition == null ? null : EntityService.GetEntityId(session, sourceEntity.Instance.ElementPosition);
                    resultViewData.Position = sourceEntity.Instance.ElementPosition.Position;
                }

                if (null != sourceEntity.Instance.StereoType)
                {
                    resultViewData.StereoTypeId = sourceEntity.Instance.StereoType == null ? null : EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // The owner id is the view group, not the element's parent.
                if (null != sourceEntity.ViewGroup)
                {
                    resultViewData.OwnerEntityId = sourceEntity.ViewGroup == null ? null : EntityService.GetEntityId(session, sourceEntity.ViewGroup);
                }
            }
            else if (null != parentEntity)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <inheritdoc/>
        protected override void CopyToEntity(RiaSession session, ViewGroupSeparatorItem targetEntity, ViewGroupSeparatorItemViewData sourceViewData)
        {
            // A separator without a stereotype gets the global stereotype looked up for the
            // ViewGroupSeparatorItem type.
            if (null == targetEntity.StereoType)
            {
                targetEntity.StereoType = session.GetGlobalStereoTypeByType(typeof(ViewGroupSeparatorItem));
            }
            
            if (null == sourceViewData.Name)
            {
                sourceViewData.Name = "Separator";
                targetEntity.Name = "Separator";
            }

            // A view group not yet set is resolved from the view data's owner id.
            if (null == targetEntity.ViewGroup)
            {
                targetEntity.ViewGroup = EntityService.QueryEntity<ViewGroup>(session, sourceViewData.OwnerEntityId);
            }

            if (sourceViewData.StereoTypeId == null)
            {
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session, targetEntity.Instance.StereoType);
            }

            // A missing hierarchy and a missing stereotype name are both filled with the fixed
            // text "ViewGroupSeparatorItem".
            if (sourceViewData.StereoTypeHierarchy == null)
            {
                sourceViewData.StereoTypeHierarchy = "ViewGroupSeparatorItem";
            }

            if (sourceViewData.StereoTypeName == null)
            {
                sourceViewData.StereoTypeName = "ViewGroupSeparatorItem";
            }

            // An element without a position gets one here. A transient entity is saved first so it
            // is persisted before SetPosition runs. Negative positions are clamped, so -1 becomes
            // 0 while 3 stays 3.
            if (null == targetEntity.Instance.ElementPosition)
            {
                if (targetEntity.IsEntityTransient)
                {
                    session.SaveOrUpdate(targetEntity);
                }

                targetEntity.Instance.SetPosition(Math.Max(0, sourceViewData.Position));
            }

            // A missing position id is taken from the entity, which may have just received a
            // position. The comparison below then sees matching ids.
            if (sourceViewData.ElementPositionId == null)
            {
                sourceViewData.ElementPositionId = targetEntity.Instance.ElementPosition == null ? null : EntityService.GetEntityId(session, targetEntity.Instance.ElementPosition);
            }

            targetEntity.Instance.Name = sourceViewData.Name;
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            EntityId currentPositionId = targetEntity.Instance.ElementPosition == null ? null : EntityService.GetEntityId(session, targetEntity.Instance.ElementPosition);
            // A null id clears the position. An id that differs ignoring version loads that
            // position. An equal id updates the position number and saves it. Any other case
            // throws.
            if (sourceViewData.ElementPositionId == null)
            {
                targetEntity.Instance.ElementPosition = null;
            }
            else if (!sourceViewData.ElementPositionId.EqualsIgnoreVersion(currentPositionId))
            {
                targetEntity.Instance.ElementPosition = EntityService.QueryEntity<ElementPosition>(session, sourceViewData.ElementPositionId);
            }
            else if (currentPositionId == sourceViewData.ElementPositionId)
            {
                targetEntity.Instance.ElementPosition.Position = sourceViewData.Position;
                session.SaveOrUpdate(targetEntity.Instance.ElementPosition);
            }
            else
            {
                // Reached when the ids match ignoring version but the == comparison does not hold;
                // it is reported as a deleted entity.
                throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
            }

            // The separator itself is saved last, after its element's name, stereotype and
            // position are set.
            session.SaveOrUpdate(targetEntity);
        }

        /// <inheritdoc/>
        protected override ViewGroupSeparatorItem CreateEntity(RiaSession session, object parentEntity)
        {
            // Returns null for parents that match no branch. A wrapper parent is unwrapped and
            // passed through the same checks again.
            ViewGroupSeparatorItem entity = null;
            if (parentEntity is ViewGroup)
            {
                ViewGroup parentViewGroup = (ViewGroup)parentEntity;
                entity = new ViewGroupSeparatorItem(session)
                {
                    ViewGroup = parentViewGroup,
                };
            }
            else if (parentEntity is Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)
            {
                Ixtevo.Objectif.Components.EntityComponent.Entities.IElement parentElement = (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)parentEntity;
                // The nested initializer sets Parent on the Instance created by the constructor
                // rather than replacing Instance.
                entity = new ViewGroupSeparatorItem(session)
                {
                    Instance =
                    {
                        Parent = parentElement,
                    },
                };
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return entity;
        }

        /// <inheritdoc/>
        public static new IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            // Only a "GroupItems" request from a PatternViewGroupViewData parent on a ViewGroup
            // yields items; any other request gives an empty sequence. The types are compared by
            // full name.
            if (parentViewDataType.FullName == typeof(PatternViewGroupViewData).FullName && extensionPointName == "GroupItems" && parentEntity is ViewGroup)
            {
                // The view group's separator items pass through GetItems with the filter. Each
                // result is paired with ViewGroupSeparatorItemViewData as its view data type.
                foreach (object item in GetItems<ViewGroupSeparatorItem>(session, ((ViewGroup)parentEntity).GetChildViewGroupSeparatorItems(session), "ChildViewGroupSeparatorItems", filter))
                {
                    yield return new KeyValuePair<object, Type>(item, typeof(ViewGroupSeparatorItemViewData));
                }
            }
        }
    }
}
