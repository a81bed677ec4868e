/*
 * Maps a kanban board to the view data used in package trees and lists: name, stereo type, stereo
 * type hierarchy and owner. Editing writes back only the name. LoadExtendingEntities adds the
 * boards of a package as extra children when a system package view is expanded.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ElementKanbanBoardViewDataService : EntityViewDataServiceBase<ElementKanbanBoardViewData, CoreEntityWrappers.ElementKanbanBoard>
    {
        protected override void CopyFromEntity(RiaSession session, ElementKanbanBoardViewData resultViewData, object parentEntity, CoreEntityWrappers.ElementKanbanBoard sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The hierarchy comes from the wrapper's StereoType, while the id and name below come
            // from Instance.StereoType.
            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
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
        }

        protected override void CopyToEntity(RiaSession session, CoreEntityWrappers.ElementKanbanBoard targetEntity, ElementKanbanBoardViewData sourceViewData)
        {
            // Only the name is written; other fields are edited through the dialog data service.
            targetEntity.Instance.Name = sourceViewData.Name;
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Same rules as the dialog service: a package sets Package, an element sets
        /// Instance.Parent, a wrapper is unwrapped and retried, and anything else gives null.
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

        /// <summary>
        /// An iterator, so nothing is queried until the caller enumerates. It yields nothing unless
        /// the parent view data is the system package type, the extension point is
        /// "AdditionalChildren" and the parent entity is a package.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            switch (parentViewDataType.FullName)
            {
                // Systempackage
                case "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData":
                    switch (extensionPointName)
                    {
                        case "AdditionalChildren":
                            if (parentEntity is IPackage package)
                            {
                                foreach (var elementKanbanBoard in GetItems(
                                    session, package.GetChildElementKanbanBoards(session), "ChildElementKanbanBoards", filter))
                                {
                                    // Pairing each board with ElementKanbanBoardViewData tells the
                                    // caller which view data to build for it.
                                    yield return new KeyValuePair<object, Type>(elementKanbanBoard, typeof(ElementKanbanBoardViewData));
                                }
                            }

                            break;
                        default:
                            break;
                    }

                    break;
            }
        }
    }
}
