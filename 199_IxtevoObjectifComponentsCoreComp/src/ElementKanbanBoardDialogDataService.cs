/*
 * Maps a kanban board entity to the dialog view data and writes dialog edits back to the entity.
 * CopyFromEntity resolves the board's element stereo type and loads its state groups from XML.
 * AfterCopyFromEntity checks the chosen tile property names against the stereo type's current
 * properties and clears any that no longer match. CopyToEntity turns the edited state groups back
 * into XML, copies the scalar fields and saves the entity. CreateEntity attaches a new board to a
 * package or element parent, unwrapping wrappers first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Settings;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ElementKanbanBoardDialogDataService : EntityViewDataServiceBase<ElementKanbanBoardDialogData, CoreEntityWrappers.ElementKanbanBoard>
    {
        /// <summary>
        /// With a null source (a new board) only the owner id is set, and both child collections
        /// come out empty.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ElementKanbanBoardDialogData resultViewData, object parentEntity, CoreEntityWrappers.ElementKanbanBoard sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The stereo type property list stays empty here; AfterCopyFromEntity replaces it with
            // the real properties once the stereo type resolves.
            IEnumerable<object> childStereoTypeProperties = new List<object>();
            IEnumerable<object> stateGroups = new List<object>();
            if (sourceEntity != null)
            {
                if (!string.IsNullOrEmpty(sourceEntity.ElementStereoTypeId))
                {
                    // A purely numeric id is an internal entity id. It is looked up and rewritten
                    // into the "type|name" form that the non-numeric branch expects. If the lookup
                    // fails, the view data keeps no stereo type at all.
                    if (long.TryParse(sourceEntity.ElementStereoTypeId, out long stereoTypeInternalId))
                    {
                        var stereoType = session.QueryEntity<IStereoType>(new EntityId(typeof(IStereoType), stereoTypeInternalId.ToString(), 0));
                        if (stereoType != null)
                        {
                            resultViewData.ElementStereoTypeId = $"{stereoType.ObjectiFType}|{stereoType.Name}";
                            resultViewData.ElementStereoTypeName = stereoType.Name;
                        }
                    }
                    else
                    {
                        // The id is already in "type|name" form. The lookup only decides whether
                        // it is kept. The name is the segment after the first '|', so "T|Task"
                        // gives "Task".
                        var stereoType = ElementKanbanBoardService.GetElementStereoTypeFromElementKanbanBoard(session, sourceEntity);
                        if (stereoType != null)
                        {
                            resultViewData.ElementStereoTypeId = sourceEntity.ElementStereoTypeId;
                            resultViewData.ElementStereoTypeName = sourceEntity.ElementStereoTypeId.Split('|')[1];
                        }
                    }
                }

                // State groups are loaded only when a stereo type name was resolved. Each group is
                // stamped with this board's id so the state group service can find the board's
                // owning pattern.
                if (!string.IsNullOrEmpty(sourceEntity.StateGroups) && !string.IsNullOrEmpty(resultViewData.ElementStereoTypeName))
                {
                    var ownerKanbanBoardId = session.GetEntityId(sourceEntity);
                    var stateGroupsList = ElementKanbanBoardStateGroup.FromXml(sourceEntity.StateGroups);
                    stateGroupsList.ElementKanbanBoardStateGroups.ForEach(sg => sg.OwnerKanbanBoardId = ownerKanbanBoardId);
                    stateGroups = stateGroupsList.ElementKanbanBoardStateGroups;
                }
                
                // Only the top-level call (depth 1) asks the base class for grandchild counts.
                if (depth == 1)
                {
                    var id = session.GetEntityId(sourceEntity);
                    base.GetGrandChildCounts(session, id);
                }

                resultViewData.TileShortInfoPropertyName = sourceEntity.TileShortInfoPropertyName;
                resultViewData.TileToolTipPropertyName = sourceEntity.TileToolTipPropertyName;
                resultViewData.TileUsersPropertyName = sourceEntity.TileUsersPropertyName;
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.IsHierarchical = sourceEntity.IsHierarchical;

                if (sourceEntity.ContextElement != null)
                {
                    resultViewData.ContextElementId = session.GetEntityId(sourceEntity.ContextElement);
                    resultViewData.ContextElementName = sourceEntity.ContextElement.Name;
                }

                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Package);
                }
            }
            else
            {
                // With no entity yet, the owner is the parent the board will be created under.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
                }
            }

            // These calls run on both branches, so the dialog always receives collections, which
            // may be empty, rather than nulls.
            resultViewData.StereoTypeProperties = ViewDataServiceFactory.QueryViewDataCollection<ElementKanbanBoardDialogStereoTypePropertyViewData>(session, childStereoTypeProperties, depth, filter);
            resultViewData.StateGroups = ViewDataServiceFactory.QueryViewDataCollection<ElementKanbanBoardDialogStateGroupViewData>(session, stateGroups, depth, filter);
        }

        /// <summary>
        /// Clears all three tile property names when the stereo type name is blank or no longer
        /// exists in the session's project. This keeps the dialog from showing a property that
        /// cannot be chosen.
        /// </summary>
        protected override void AfterCopyFromEntity(RiaSession session, ElementKanbanBoardDialogData resultViewData, object parentEntity, CoreEntityWrappers.ElementKanbanBoard sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity is null)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(resultViewData.ElementStereoTypeName) ||
                !ProjectExtension.TryGetStereoTypeByName(session, session.GetContext() as Project, resultViewData.ElementStereoTypeName, out IStereoType currentStereoType))
            {
                // remove tile properties if the element stereo type does not exist anymore in the project
                resultViewData.TileShortInfoPropertyName = string.Empty;
                resultViewData.TileToolTipPropertyName = string.Empty;
                resultViewData.TileUsersPropertyName = string.Empty;
                return;
            }

            var service = new ElementKanbanBoardService();
            // Anything other than ElementKanbanBoardDialogData coming back counts as "no
            // properties" and clears the tile names.
            var stereoTypeProperties = service.QueryPropertiesForElementStereoType(session, currentStereoType, null, null) as ElementKanbanBoardDialogData;
            if (stereoTypeProperties == null)
            {
                // remove tile properties if the element stereo type properties do not exist anymore
                resultViewData.TileShortInfoPropertyName = string.Empty;
                resultViewData.TileToolTipPropertyName = string.Empty;
                resultViewData.TileUsersPropertyName = string.Empty;
                return;
            }

            var stereoTypePropertyViewDatas = stereoTypeProperties.StereoTypeProperties.Items;

            // Each tile name survives only if some property has exactly that name. For example,
            // "Owner" against properties "Title" and "Assignee" is cleared. An empty list clears
            // all three.
            if (stereoTypeProperties.StereoTypeProperties.Items.All(item => item.Name != sourceEntity.TileShortInfoPropertyName))
            {
                resultViewData.TileShortInfoPropertyName = string.Empty;
            }

            if (stereoTypeProperties.StereoTypeProperties.Items.All(item => item.Name != sourceEntity.TileToolTipPropertyName))
            {
                resultViewData.TileToolTipPropertyName = string.Empty;
            }

            if (stereoTypeProperties.StereoTypeProperties.Items.All(item => item.Name != sourceEntity.TileUsersPropertyName))
            {
                resultViewData.TileUsersPropertyName = string.Empty;
            }

            // Each property item is copied by
            // ElementKanbanBoardDialogStereoTypePropertyViewDataService.
            resultViewData.StereoTypeProperties = ViewDataServiceFactory.QueryViewDataCollection<ElementKanbanBoardDialogStereoTypePropertyViewData>(session, stereoTypePropertyViewDatas, depth, filter);
        }

        /// <summary>
        /// A board without a stereo type gets the project's stereo type for its wrapper type before
        /// anything else is written.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, CoreEntityWrappers.ElementKanbanBoard targetEntity, ElementKanbanBoardDialogData sourceViewData)
        {
            if (targetEntity.StereoType == null)
            {
                targetEntity.StereoType = session.GetProject().GetStereoTypeByType(session, targetEntity.GetType());
            }

            var kanbanBoardData = new ElementKanbanBoardStateGroupList();
            // No groups are stored as an empty string, not as an empty XML list. CopyFromEntity
            // treats that as "no state groups".
            if (sourceViewData.StateGroups.Items.Count != 0)
            {
                foreach (ElementKanbanBoardDialogStateGroupViewData kanbanBoardStateGroupItem in sourceViewData.StateGroups.Items)
                {
                    // Users are stored by login, and groups as "Cuid,Uuid,Ouid". The state group
                    // service reads them back by matching the login and by taking the second comma
                    // field.
                    kanbanBoardData.ElementKanbanBoardStateGroups.Add(new ElementKanbanBoardStateGroup()
                    {
                        Name = kanbanBoardStateGroupItem.Name,
                        HasLoggedInUserFilter = kanbanBoardStateGroupItem.HasLoggedInUserFilter,
                        StateNames = kanbanBoardStateGroupItem.StateNames,
                        Position = kanbanBoardStateGroupItem.Position,
                        WorkInProgressLimit = kanbanBoardStateGroupItem.WorkInProgressLimit,
                        HasDefinedWiPLimit = kanbanBoardStateGroupItem.HasDefinedWiPLimit,
                        KanbanBoardTileSize = kanbanBoardStateGroupItem.KanbanBoardTileSize,
                        UserLogIns = kanbanBoardStateGroupItem.AssociatedProjectUsers.Items.Select(pu => pu.UserLogIn).ToList(),
                        ProjectGroupIds = kanbanBoardStateGroupItem.AssociatedProjectGroups.Items.Select(pg => $"{pg.Cuid},{pg.Uuid},{pg.Ouid}").ToList()
                    });
                }

                targetEntity.StateGroups = ElementKanbanBoardStateGroup.ToXml(kanbanBoardData);
            }
            else
            {
                targetEntity.StateGroups = string.Empty;
            }
           
            targetEntity.ElementStereoTypeId = sourceViewData.ElementStereoTypeId;
            targetEntity.TileShortInfoPropertyName = sourceViewData.TileShortInfoPropertyName;
            targetEntity.TileToolTipPropertyName = sourceViewData.TileToolTipPropertyName;
            targetEntity.TileUsersPropertyName = sourceViewData.TileUsersPropertyName;
            targetEntity.Instance.Name = sourceViewData.Name;
            // The context element is re-queried from its id each save.
            targetEntity.ContextElement = session.QueryEntity<IElement>(sourceViewData.ContextElementId);

            targetEntity.IsHierarchical = sourceViewData.IsHierarchical;
            // Saved once, after every field including the XML is set.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// A package parent sets Package and an element parent sets Instance.Parent. A wrapper is
        /// unwrapped and handled again. Any other parent yields null.
        /// </summary>
        protected override CoreEntityWrappers.ElementKanbanBoard CreateEntity(RiaSession session, object parentEntity)
        {
            CoreEntityWrappers.ElementKanbanBoard result = null;

            if (parentEntity is IPackage)
            {
                var parentPackage = (IPackage)parentEntity;
                result = new CoreEntityWrappers.ElementKanbanBoard(session)
                {
                    Package = parentPackage,
                };
            }
            else if (parentEntity is IElement)
            {
                var parentElement = (IElement)parentEntity;
                result = new CoreEntityWrappers.ElementKanbanBoard(session)
                {
                    Instance =
                    {
                        Parent = parentElement,
                    },
                };
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
}
