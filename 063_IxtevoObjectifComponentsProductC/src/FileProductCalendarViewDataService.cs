/*
 * Maps a FileProduct to and from calendar view data that carries only its size in bytes, its name
 * and its owner id. Reading copies those fields. Writing copies size and name back and saves
 * through the session. Creation attaches a new FileProduct to a directory, a pattern, an element
 * or the instance behind a domain wrapper.
 */
#region

using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;

#endregion

namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewDataServices
{
    public class FileProductCalendarViewDataService :
      EntityViewDataServiceBase
      <FileProductCalendarViewData, FileProduct>
    {
        protected override void CopyFromEntity(
          RiaSession session,
          FileProductCalendarViewData resultViewData,
          object parentEntity,
          FileProduct sourceEntity,
          Type entityType,
          int depth,
          IEnumerable<Filter> filter)
        {
            // With no source entity only the owner id is filled, from the parent; size and name
            // keep their defaults.
            if (sourceEntity != null)
            {
                resultViewData.FileSizeInBytes = sourceEntity.FileSizeInBytes;
                resultViewData.Name = sourceEntity.Name;

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId( sourceEntity.Owner );
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId( parentEntity );
                }
            }
        }

        /// <summary>
        /// Only size and name are written back before SaveOrUpdate, so changing OwnerEntityId in
        /// the view data does not move the file.
        /// </summary>
        protected override void CopyToEntity(
          RiaSession session,
          FileProduct targetEntity,
          FileProductCalendarViewData sourceViewData)
        {
            targetEntity.FileSizeInBytes = sourceViewData.FileSizeInBytes;
            targetEntity.Name = sourceViewData.Name;

            session.SaveOrUpdate( targetEntity );
        }

        /// <summary>
        /// Uses the same parent dispatch as the file comparison dialog service. The first matching
        /// type among DirectoryProduct, Pattern and IElement decides how the new file is linked,
        /// wrappers are unwrapped recursively, other types give null, and a null parent reaches
        /// GetType and throws.
        /// </summary>
        protected override FileProduct CreateEntity(RiaSession session, object parentEntity)
        {
            FileProduct createdEntity = null;

            if (parentEntity is DirectoryProduct)
            {
                DirectoryProduct parent = ( DirectoryProduct ) parentEntity;

                createdEntity = new FileProduct();
                createdEntity.ParentDirectoryProduct = parent;
            }
            else if (parentEntity is Pattern)
            {
                Pattern parent = ( Pattern ) parentEntity;

                createdEntity = new FileProduct();
                createdEntity.ParentAsPattern = parent;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = ( IElement ) parentEntity;

                createdEntity = new FileProduct();
                parent.AddItemToOwnedElements( createdEntity );
            }
            else
            {
                // For example, a wrapper around a DirectoryProduct is unwrapped once and then
                // takes the first branch on the recursive call.
                if (typeof( IDomainEntityWrapper ).IsAssignableFrom( parentEntity.GetType() ))
                {
                    createdEntity = CreateEntity( session, ( ( IDomainEntityWrapper ) parentEntity ).GetInstance() );
                }
            }
            return createdEntity;
        }
    }
}
