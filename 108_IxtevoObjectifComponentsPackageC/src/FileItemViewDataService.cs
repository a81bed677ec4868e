/*
 * Converts file items and their revisions into FileItemViewData, writes edited view data back onto
 * a file item, and creates new file items under a source file. The read path copies the position,
 * the linked element's id, name and stereotype data, and the owning source file's id. The write
 * path first checks the entity version. It then relinks the source file, stereotype, position and
 * element, and saves through the session. CreateEntity unwraps domain wrappers recursively until
 * it reaches a SourceFile or runs out of matches.
 */
using System;

using System.Collections.Generic;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewDataServices
{
    public partial class FileItemViewDataService
        : EntityAndRevisionViewDataServiceBase<FileItemViewData, FileItem, FileItemRevision>
    {
        #region Private

        /// <summary>
        /// When sourceEntity is null, only OwnerEntityId is filled, taken from parentEntity; every
        /// other field keeps the view data's default.
        /// </summary>
        protected override void CopyFromEntity(
            RiaSession session,
            FileItemViewData resultViewData,
            object parentEntity,
            FileItem sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter
            )
        {
            // The stereotype hierarchy is resolved through the session; each link in the chain is
            // null-checked, so a missing element or stereotype leaves it unset.
            if (sourceEntity != null && sourceEntity.Element != null && sourceEntity.Element.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.Element.StereoType.GetStereoTypeHierarchy(session);
            }
            
            if (sourceEntity != null)
            {
                resultViewData.Position = sourceEntity.Position;
                if (sourceEntity.Element != null)
                {
                    resultViewData.ElementId = EntityService.GetEntityId(session, sourceEntity.Element);
                    resultViewData.Name = sourceEntity.Element.Name;
                    if (sourceEntity.Element.StereoType != null)
                    {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Element.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.Element.StereoType.Name;
                    }                    
                }
                // The owner is the source file the item belongs to, not the element it links to.
                if (sourceEntity.SourceFile != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.SourceFile);
                }
            }
            else if (parentEntity != null)
            {
                // With no entity to read, the parent is taken as the owner, so the view data still
                // knows where it belongs.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
            
        }
                
        
        protected override void CopyToEntity(RiaSession session, FileItem targetEntity, FileItemViewData sourceViewData)
        {
            // The version check runs before any assignment, so stale view data throws without
            // changing the entity.
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            targetEntity.SourceFile = EntityService.QueryEntity<SourceFile>(session,sourceViewData.OwnerEntityId);
            if (targetEntity.Element != null)
            {
                // This applies to the element linked at this point, that is, before the element
                // branch below may replace or clear it.
                targetEntity.Element.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            }
            targetEntity.Position = sourceViewData.Position;
            // The element's id is captured before any relinking, so the comparison below sees the
            // element the entity had on entry.
            EntityId originalElementId = targetEntity.Element == null ? null : EntityService.GetEntityId(session, targetEntity.Element);
            // Four outcomes. A null ElementId unlinks the element. A different id (ignoring
            // version) links that element. An id equal under == allows a rename. Any other case,
            // same id but not equal under ==, is treated as a version conflict.
            if (sourceViewData.ElementId == null)
            {
                targetEntity.Element = null;
            }
            else if (!sourceViewData.ElementId.EqualsIgnoreVersion(originalElementId))
            {
                targetEntity.Element = EntityService.QueryEntity<IElement>(session, sourceViewData.ElementId);
            }
            else if (originalElementId == sourceViewData.ElementId)
            {
                // The name is written back only on this path; when the element is cleared or
                // swapped, sourceViewData.Name is not applied.
                targetEntity.Element.Name = sourceViewData.Name;

                session.SaveOrUpdate(targetEntity.Element);
            }
            else
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// A SourceFile parent gets the new item added to its item collection. A wrapper is
        /// unwrapped and retried. Any other non-null parent returns null. A null parent fails the
        /// `is` test and then throws on GetType.
        /// </summary>
        protected override FileItem CreateEntity(RiaSession session, object parentEntity)
        {
            FileItem result = null;

            if (parentEntity is SourceFile)
            {
                SourceFile parent = (SourceFile)parentEntity;
                result = new FileItem();
                parent.AddItemToSourceFileItems(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
        #endregion // Private


        #region EntityRevision

        /// <summary>
        /// Mirrors CopyFromEntity for a revision but never sets OwnerEntityId; with a null
        /// sourceEntity nothing at all is written.
        /// </summary>
        protected override void CopyFromEntityRevision(
            RiaSession session,
            FileItemViewData resultViewData,
            object parentEntity,
            FileItemRevision sourceEntity,
            int depth,
            IEnumerable<Filter> filter
            )
        {
            if (sourceEntity != null && sourceEntity.Element != null && sourceEntity.Element.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.Element.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                resultViewData.Position = sourceEntity.Position;
                if (sourceEntity.Element != null)
                {
                    resultViewData.ElementId = EntityService.GetEntityId(session, sourceEntity.Element);
                    resultViewData.Name = sourceEntity.Element.Name;
                    if (sourceEntity.Element.StereoType != null)
                    {
                        resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Element.StereoType);
                        resultViewData.StereoTypeName = sourceEntity.Element.StereoType.Name;
                    }
                }
            }

        }
        #endregion // EntityRevision
    } // class
}
