/*
 * Fills a DefaultPropertyViewData from a live property entity or from one of its revisions. Scalar
 * value fields are copied as they are, and referenced entities become ids through EntityService
 * using the same session. For a live entity the owner id is also recorded: first the property's
 * parent, and failing that the property type that holds it as default. When no entity is given,
 * the owner is taken from the parent passed in by the caller. The revision path never sets an
 * owner id.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class DefaultPropertyViewDataService : EntityAndRevisionViewDataServiceBase<DefaultPropertyViewData, IProperty, IPropertyRevision>
    {
        protected override void CopyFromEntity(RiaSession session, DefaultPropertyViewData resultViewData, object parentEntity, IProperty sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.ValueAsString = sourceEntity.ValueAsString;
                resultViewData.ValueAsBool = sourceEntity.ValueAsBool;
                resultViewData.ValueAsLong = sourceEntity.ValueAsLong;
                resultViewData.ValueAsDouble = sourceEntity.ValueAsDouble;

                // The enum and reference ids, and the reference name, are only written when the
                // target exists; otherwise those view fields are left untouched.
                if (sourceEntity.ValueAsEnumValue != null)
                {
                    resultViewData.ValueAsEnumValueId = EntityService.GetEntityId(session, sourceEntity.ValueAsEnumValue);
                }

                if (sourceEntity.ValueAsReference != null)
                {
                    resultViewData.ValueAsReferenceId = EntityService.GetEntityId(session, sourceEntity.ValueAsReference);
                    resultViewData.ValueAsReferenceName = sourceEntity.ValueAsReference.Name;
                }

                // Owner precedence: a property with a parent reports that parent. A property with
                // no parent that is a property type's default value reports that property type. If
                // it has neither, OwnerEntityId is not set.
                if (sourceEntity.Parent != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Parent);
                }
                else if (sourceEntity.PropertyTypeWhereIAmDefault != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.PropertyTypeWhereIAmDefault);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Revision counterpart: the values and ids are copied the same way, but no owner id is set
        /// and parentEntity, depth and filter are not used.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, DefaultPropertyViewData resultViewData, object parentEntity, IPropertyRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.ValueAsString = sourceEntity.ValueAsString;
                resultViewData.ValueAsBool = sourceEntity.ValueAsBool;
                resultViewData.ValueAsLong = sourceEntity.ValueAsLong;
                resultViewData.ValueAsDouble = sourceEntity.ValueAsDouble;

                if (sourceEntity.ValueAsEnumValue != null)
                {
                    resultViewData.ValueAsEnumValueId = EntityService.GetEntityId(session, sourceEntity.ValueAsEnumValue);
                }

                if (sourceEntity.ValueAsReference != null)
                {
                    resultViewData.ValueAsReferenceId = EntityService.GetEntityId(session, sourceEntity.ValueAsReference);
                    resultViewData.ValueAsReferenceName = sourceEntity.ValueAsReference.Name;
                }
            }
        }
    }
}
