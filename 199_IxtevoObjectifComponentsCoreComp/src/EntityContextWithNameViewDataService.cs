/*
 * Builds a small summary of any IElement: its name, its stereotype id and name, and the id of its
 * owner. When the copied name is blank and the element is a ProjectUser, User or DatabaseUser,
 * AfterCopyFromEntity fills in the database user's full name, or the login when the full name is
 * empty.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;


/*PROTECTED REGION ID(Components/CoreComponent/ViewDataServices/EntityContextWithNameViewDataService/Usings) ENABLED START*/
/*PROTECTED REGION END*/

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
	/// <summary>
	/// Represents the base class of each EntityContextWithNameViewDataService
	/// </summary>
	public class EntityContextWithNameViewDataService : EntityViewDataServiceBase<EntityContextWithNameViewData, IElement>
	{
     

        /// <summary>
        /// Without a source but with a parent, only OwnerEntityId is set, from the parent.
        /// Stereotype and owner fields stay unset when those references are null.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, EntityContextWithNameViewData resultViewData, object parentEntity, IElement sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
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
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Returns at once unless Name is null, empty or whitespace, so a real element name is
        /// never replaced.
        /// </summary>
        protected override void AfterCopyFromEntity(RiaSession session, EntityContextWithNameViewData resultViewData, object parentEntity, IElement sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            if (!string.IsNullOrWhiteSpace(resultViewData.Name))
            {
                return;
            }
            DatabaseUser user = null;
            // Checked in this order. A ProjectUser reaches its DatabaseUser through User. Any
            // other element type leaves user null, so Name keeps its blank value.
            if (sourceEntity is ProjectUser)
            {
                user = ((ProjectUser)sourceEntity).User.DatabaseUser;
            }
            else if (sourceEntity is User)
            {
                user = ((User)sourceEntity).DatabaseUser;
            }
            else if (sourceEntity is DatabaseUser)
            {
                user = (DatabaseUser)sourceEntity;
            }

            if (user != null)
            {
                resultViewData.Name = user.FullName;
                // Only null or empty triggers the fallback. A whitespace-only FullName is kept,
                // while FullName "" with Login "jdoe" gives Name "jdoe".
                if (string.IsNullOrEmpty(resultViewData.Name))
                {
                    resultViewData.Name = user.Login;
                }
            }
        }
        /*PROTECTED REGION END*/
    }
}
