using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    /// <summary>
    /// Default IViewDataService implementation for SelectDatabaseUserViewData.
    /// </summary>
    public class SelectDatabaseUserViewDataService : EntityViewDataServiceBase<SelectDatabaseUserViewData, DatabaseUser>
    {
        #region Protected Methods


        /// <summary>
        /// This method copies the properties from the transient DatabaseUser entity to the SelectDatabaseUserViewData
        /// </summary>    
        protected override void CopyFromEntity(RiaSession session, SelectDatabaseUserViewData resultViewData, object parentEntity, DatabaseUser sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // This is set before the null check, so new and existing users both carry the
            // "DatabaseUser" type name.
            resultViewData.StereoTypeHierarchy = typeof(DatabaseUser).Name;
            if (sourceEntity != null)
            {
                resultViewData.FullName = sourceEntity.FullName;
                // The stereotype id and name are set only together; without a stereotype, both
                // keep their earlier values.
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // A null source means a new user, so only the owner id comes from the parent.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// This method copies the properties from the SelectDatabaseUserViewData to the transient DatabaseUser entity.
        /// </summary>
        /// <param name="session">RiaSession</param>
        /// <param name="targetEntity">The transient DatabaseUser entity instance to copies to.</param>
        /// <param name="sourceViewData">The SelectDatabaseUserViewData instance to copies from.</param>
        protected override void CopyToEntity(RiaSession session, DatabaseUser targetEntity, SelectDatabaseUserViewData sourceViewData)
        {
            // Only FullName is written back; stereotype and owner changes in the view data are
            // ignored.
            targetEntity.FullName = sourceViewData.FullName;
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// This method is used to create a new DatabaseUser transient entity instance.
        /// </summary>
        /// <param name="session">RiaSession</param>
        /// <param name="parentEntity">The parent entity object.</param>
        /// <returns>DatabaseUser</returns>
        protected override DatabaseUser CreateEntity(RiaSession session, object parentEntity)
        {
            DatabaseUser entity = null;
            // Only an IElement parent or a wrapper around one can create a user. Anything else
            // returns null, and a null parent throws on GetType.
            if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)parentEntity;
                entity = new DatabaseUser();
                parentElement.AddItemToOwnedElements(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return entity;
        }
        #endregion
    }
}
