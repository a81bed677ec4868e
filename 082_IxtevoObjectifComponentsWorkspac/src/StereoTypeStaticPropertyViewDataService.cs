/*
 * Translates between StaticProperty entities owned by stereotypes and
 * StereoTypeStaticPropertyViewData, copying the name, the string value and the owner id. Writes
 * check the entity version and validate the value of a property named IdentifierPattern before
 * saving.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreIdentifierValidation;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDataServices
{
    public class StereoTypeStaticPropertyViewDataService : EntityViewDataServiceBase<StereoTypeStaticPropertyViewData, StaticProperty>
    {
        /// <summary>
        /// When sourceEntity is null, only OwnerEntityId is set, taken from parentEntity. A
        /// non-null property without a Parent leaves OwnerEntityId unchanged.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, StereoTypeStaticPropertyViewData resultViewData, object parentEntity, StaticProperty sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (!ReferenceEquals(sourceEntity, null))
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.ValueAsString = sourceEntity.ValueAsString;
            }

            if (!ReferenceEquals(sourceEntity, null) && !ReferenceEquals(sourceEntity.Parent, null))
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Parent);
            }
            else if (ReferenceEquals(sourceEntity, null))
            {
                if (!ReferenceEquals(parentEntity, null))
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }


        protected override void CopyToEntity(RiaSession session, StaticProperty targetEntity, StereoTypeStaticPropertyViewData sourceViewData)
        {
            // A version differing from the one carried by the view data refuses the write before
            // anything is changed.
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            string errorMessage;
            // Only a property named exactly IdentifierPattern has its value checked. On failure,
            // the validator's message is thrown behind the _MESSAGE_| prefix and nothing is
            // written.
            if (sourceViewData.Name == "IdentifierPattern" && !IdentifierValidation.IsIdentifierPatternValid(sourceViewData.ValueAsString, out errorMessage))
            {
                throw new Exception("_MESSAGE_|" + errorMessage);
            }

            targetEntity.Name = sourceViewData.Name;
            targetEntity.ValueAsString = sourceViewData.ValueAsString;

            session.SaveOrUpdate(targetEntity);
        }


        /// <summary>
        /// A stereotype parent gets the new property added to its StaticProperties, and a wrapped
        /// parent is unwrapped and handled recursively. Any other parent yields null.
        /// </summary>
        protected override StaticProperty CreateEntity(RiaSession session, object parentEntity)
        {
            StaticProperty newEntity = null;
            if (parentEntity is IStereoType)
            {
                IStereoType stereotype = (IStereoType)parentEntity;
                newEntity = new StaticProperty();
                stereotype.AddItemToStaticProperties(newEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return newEntity;
        }
    }
}
