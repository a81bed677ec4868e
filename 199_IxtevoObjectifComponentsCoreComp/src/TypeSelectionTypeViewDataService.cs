/*
 * Fills a TypeSelectionTypeViewData view object from an IType entity. It first copies the
 * enclosing package's id and name when the type has one, then copies the type's Scope and
 * TechnicalName. It sets OwnerEntityId from the type's owner or, when no type is given, from the
 * parent entity.
 */
using System;
using System.Collections.Generic;

using log4net;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class TypeSelectionTypeViewDataService : EntityViewDataServiceBase<TypeSelectionTypeViewData, IType>
    {
        
        #region Methods

        protected override void CopyFromEntity(RiaSession session, TypeSelectionTypeViewData resultViewData, Object parentEntity, IType sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // A null result leaves EnclosingPackageId and EnclosingPackageName unset.
                IPackage enclosingPackage = sourceEntity.GetEnclosingPackage();
                if (enclosingPackage != null)
                {
                    resultViewData.EnclosingPackageId = EntityService.GetEntityId(session, enclosingPackage);
                    resultViewData.EnclosingPackageName = enclosingPackage.Name;
                }
            }

            // Scope, TechnicalName and the owner are set only for a non-null type, and a type
            // without an owner leaves OwnerEntityId unset.
            if (sourceEntity != null)
            {
                resultViewData.Scope = sourceEntity.Scope;
                resultViewData.TechnicalName = sourceEntity.TechnicalName;
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // With no type, the parent entity is used as the owner; if both are null, nothing
                // is set.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
        #endregion

    }
}
