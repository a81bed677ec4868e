using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    /// <summary>
    /// Default IViewDataService implementation for SelectPropertyTypeViewData.
    /// </summary>
    public class SelectPropertyTypeViewDataService : EntityViewDataServiceBase<SelectPropertyTypeViewData, IPropertyType>
    {
        #region Protected Methods


        /// <summary>
        /// This method copies the properties from the transient IPropertyType entity to the SelectPropertyTypeViewData
        /// </summary>    
        protected override void CopyFromEntity(RiaSession session, SelectPropertyTypeViewData resultViewData, object parentEntity, IPropertyType sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // A null source means a new property type, so only the owner id comes from the parent.
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Type = sourceEntity.Type;
                if (sourceEntity.Parent != null)
                {
                    // Parent is the owning element here, not Owner as in the other services.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Parent);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// This method copies the properties from the SelectPropertyTypeViewData to the transient IPropertyType entity.
        /// </summary>
        /// <param name="session">RiaSession</param>
        /// <param name="targetEntity">The transient IPropertyType entity instance to copies to.</param>
        /// <param name="sourceViewData">The SelectPropertyTypeViewData instance to copies from.</param>
        protected override void CopyToEntity(RiaSession session, IPropertyType targetEntity, SelectPropertyTypeViewData sourceViewData)
        {
            // Name and Type are written before the save so the saved entity holds the edited
            // values.
            targetEntity.Name = sourceViewData.Name;
            targetEntity.Type = sourceViewData.Type;
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// This method is used to create a new IPropertyType transient entity instance.
        /// </summary>
        /// <param name="session">RiaSession</param>
        /// <param name="parentEntity">The parent entity object.</param>
        /// <returns>IPropertyType</returns>
        protected override IPropertyType CreateEntity(RiaSession session, object parentEntity)
        {
            IPropertyType entity = null;
            // Only a stereotype parent creates a property type, added through
            // AddItemToPropertyTypes. Any other unwrapped parent yields null.
            if (parentEntity is IStereoType parentStereoType)
            {
                entity = new IPropertyType();
                parentStereoType.AddItemToPropertyTypes(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the call recurses. A null parentEntity throws on
                // GetType here.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return entity;
        }
        #endregion
    }
}
