/*
 * Identifies an entity by its numeric Id and reports property name Id, owner type "*" and the
 * largest possible priority. QueryEntity loads the entity of the requested type. It wraps the
 * result when it is a domain element, domain dependency or diagram element. The referencing hooks
 * do nothing.
 */
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.EntityIdentification
{
    public class EntityByIdIdentificator : IEntityIdentificator
    {
        public string PropertyName
        {
            get { return "Id"; }
        }

        public string PropertyOwnerTypeFullName
        {
            get { return "*"; }
        }

        public int IdentificationPriority
        {
            // int.MaxValue is the largest value an int can hold, about twice the int.MaxValue / 2
            // of the Identifier identificator.
            get { return int.MaxValue; }
        }

        public object QueryEntity(RiaSession session, ExtensionEntityHandler extensionEntityHandler, object contextEntity, object identificationValue, Type entityType)
        {
            // The value must read as a 64-bit integer: "42" passes, while "4.2", "abc" or a value
            // beyond the long range throws ArgumentException carrying the original value.
            string entityId = identificationValue.ToString();

            if (!long.TryParse(entityId, out _))
            {
                throw new ArgumentException($@"_MESSAGE_|ExtensionService_Exceptions_ValueForIdCouldNotBeParsed|{identificationValue}");
            }

            EntityId id = new EntityId(entityType, entityId, 0L);
            var queriedEntity = EntityService.QueryEntity<object>(session, id);

            // A parsable id with no matching entity throws instead of returning null.
            if (queriedEntity == null)
            {
                throw new Exception($@"_MESSAGE_|ExtensionService_Exceptions_IdentifyingByIdFailed|{identificationValue}|{entityType.FullName}");
            }

            // Domain elements, dependencies and diagram elements are replaced by the wrapper for
            // their SubtypeName, and any other entity is returned as queried.
            switch (queriedEntity)
            {
                case IDomainElement domainElement:
                    return EntityService.GetWrapperInstance(session, domainElement.SubtypeName, queriedEntity);
                case IDomainDependency domainDependency:
                    return EntityService.GetWrapperInstance(session, domainDependency.SubtypeName, queriedEntity);
                case IDiagramElement diagramElement:
                    return EntityService.GetWrapperInstance(session, diagramElement.SubtypeName, queriedEntity);
                default:
                    return queriedEntity;
            }
        }

        public void OnQueriedEntityReferencing(RiaSession session, ExtensionEntityHandler extensionEntityHandler, object contextEntity, string propertyName, object newValue, object oldValue)
        {
            // There is no need to do any post processing for queried entities for this identifier since it
            // is already unique.
        }

        public void OnQueriedEntityReferenced(RiaSession session, ExtensionEntityHandler extensionEntityHandler, object contextEntity, string propertyName, object newValue, object oldValue)
        {
            // There is no need to do any post processing for queried entities for this identifier since it
            // is already unique.
        }
    }
}
