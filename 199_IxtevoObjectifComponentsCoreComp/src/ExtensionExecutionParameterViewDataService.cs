/*
 * Maps one extension parameter to and from the view data listed in the extension run dialog.
 * CopyFromEntity copies every field plus the owning extension's id. CopyToEntity writes the same
 * fields back and saves. CreateEntity adds a new parameter to its extension.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ExtensionExecutionParameterViewDataService : EntityViewDataServiceBase<ExtensionExecutionParameterViewData, ExtensionParameter>
    {
        protected override void CopyFromEntity(RiaSession session, ExtensionExecutionParameterViewData resultViewData, object parentEntity, ExtensionParameter sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // Computed from the entity, so it stays true for a secret that has a value even
                // after the dialog blanks ValueAsString on the view data. A null or empty string
                // counts as no value.
                resultViewData.HasValueAsSecret = sourceEntity.Type == ExtensionParameterType.Secret && !String.IsNullOrEmpty(sourceEntity.ValueAsString);
            }

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.IsBuiltIn = sourceEntity.IsBuiltIn;
                resultViewData.ValueAsString = sourceEntity.ValueAsString;
                resultViewData.ValueAsBool = sourceEntity.ValueAsBool;
                resultViewData.ValueAsDouble = sourceEntity.ValueAsDouble;
                resultViewData.Type = sourceEntity.Type;
                resultViewData.SemanticName = sourceEntity.SemanticName;
                resultViewData.IsDynamic = sourceEntity.IsDynamic;
                resultViewData.IsRequired = sourceEntity.IsRequired;
                // OwnerEntityId is only set when the parameter belongs to an extension.
                if (sourceEntity.Extension != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Extension);
                }
            }
            else if (parentEntity != null)
            {
                // With no parameter to read, the parent entity's id is used as the owner id.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, ExtensionParameter targetEntity, ExtensionExecutionParameterViewData sourceViewData)
        {
            // Every copied field, including IsBuiltIn and ValueAsString, is written back from the
            // view data before the parameter is saved.
            targetEntity.Name = sourceViewData.Name;
            targetEntity.IsBuiltIn = sourceViewData.IsBuiltIn;
            targetEntity.ValueAsString = sourceViewData.ValueAsString;
            targetEntity.ValueAsBool = sourceViewData.ValueAsBool;
            targetEntity.ValueAsDouble = sourceViewData.ValueAsDouble;
            targetEntity.Type = sourceViewData.Type;
            targetEntity.SemanticName = sourceViewData.SemanticName;
            targetEntity.IsDynamic = sourceViewData.IsDynamic;
            targetEntity.IsRequired = sourceViewData.IsRequired;

            session.SaveOrUpdate(targetEntity);
        }

        protected override ExtensionParameter CreateEntity(RiaSession session, object parentEntity)
        {
            ExtensionParameter result = null;
            // Only an Extension parent, or a domain wrapper that unwraps to one, yields a
            // parameter, which is added to the extension's parameter list. Any other parent
            // returns null.
            if (parentEntity is Extension)
            {
                Extension parentObject = parentEntity as Extension;
                result = new ExtensionParameter();
                parentObject.AddItemToExtensionParameters(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
}
