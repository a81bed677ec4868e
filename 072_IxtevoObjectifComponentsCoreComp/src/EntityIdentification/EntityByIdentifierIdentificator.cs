/*
 * Identifies an entity by its Identifier text and reports property Identifier, owner type "*" and
 * priority int.MaxValue / 2. QueryEntity passes the value's string form to LocateElementsServices
 * and wraps the result when it is a domain element. The referencing hooks do nothing.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using System;

namespace Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.EntityIdentification
{
    public class EntityByIdentifierIdentificator : IEntityIdentificator
    {
        public string PropertyName
        {
            get { return "Identifier"; }
        }

        public string PropertyOwnerTypeFullName
        {
            get { return "*"; }
        }

        public int IdentificationPriority
        {
            // Integer division gives 1073741823, which is half of the Id identificator's
            // int.MaxValue, rounded down.
            get { return int.MaxValue / 2; }
        }

        public object QueryEntity(RiaSession session, ExtensionEntityHandler extensionEntityHandler, object contextEntity, object identificationValue, Type entityType)
        {
            var elementLocatorViewData = new ElementLocatorViewData
            {
                ElementIdentifier = identificationValue.ToString()
            };

            // Unlike the Id identificator, this does no parsing, and the identifier string goes to
            // the locator as given.
            var queriedEntity = LocateElementsServices.QueryEntity(session, elementLocatorViewData, entityType);

            // A missing entity throws, with the value and the requested type's full name in the
            // message.
            if (queriedEntity == null)
            {
                throw new Exception($@"_MESSAGE_|ExtensionService_Exceptions_IdentifyingByIdentifierFailed|{identificationValue}|{entityType.FullName}");
            }

            // Only domain elements are wrapped, so dependencies and diagram elements come back
            // unwrapped, unlike in the Id identificator.
            if (queriedEntity is IDomainElement domainElement)
            {
                queriedEntity = EntityService.GetWrapperInstance(session, domainElement.SubtypeName, queriedEntity);
            }

            return queriedEntity;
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
