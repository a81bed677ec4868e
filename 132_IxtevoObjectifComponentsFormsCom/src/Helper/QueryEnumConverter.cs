using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Enums;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsCommon.Helper
{
    public static class QueryEnumConverter
    {
        #region Query Property

        /// <summary>
        /// Determines the property kind of the query property by the property source kind.
        /// </summary>
        public static QueryPropertyKind GetPropertyKindFromPropertySourceKind(QueryPropertySourceKind queryPropertySourceKind)
        {
            // Unknown and any unlisted source kind fall back to Base.
            switch (queryPropertySourceKind)
            {
                case QueryPropertySourceKind.Unknown:
                    return QueryPropertyKind.BUILD_IN_PROPERTY;
                case QueryPropertySourceKind.Entity:
                    return QueryPropertyKind.BUILD_IN_PROPERTY;
                case QueryPropertySourceKind.DomainEntityWrapper:
                    return QueryPropertyKind.DOMAIN_ELEMENT_PROPERTY;
                case QueryPropertySourceKind.Calculated:
                    return QueryPropertyKind.CALCULATED_PROPERTY;
                case QueryPropertySourceKind.UserDefined:
                    return QueryPropertyKind.USER_DEFINED_PROPERTY;
                default:
                    return QueryPropertyKind.BUILD_IN_PROPERTY;
            }
        }

        /// <summary>
        /// Determines the property source kind of the query property by the property kind.
        /// </summary>
        public static QueryPropertySourceKind GetPropertySourceKindFromPropertyKind(QueryPropertyKind queryPropertyKind)
        {
            // This mapping is not the inverse of the one above. Collection properties and unlisted kinds
            // become Entity, which maps back to BUILD_IN_PROPERTY, so a round trip loses them.
            switch (queryPropertyKind)
            {
                case QueryPropertyKind.BUILD_IN_PROPERTY:
                    return QueryPropertySourceKind.Entity;
                case QueryPropertyKind.USER_DEFINED_PROPERTY:
                    return QueryPropertySourceKind.UserDefined;
                case QueryPropertyKind.DOMAIN_ELEMENT_PROPERTY:
                    return QueryPropertySourceKind.DomainEntityWrapper;
                case QueryPropertyKind.CALCULATED_PROPERTY:
                    return QueryPropertySourceKind.Calculated;
                case QueryPropertyKind.COLLECTION_PROPERTY:
                    return QueryPropertySourceKind.Entity;
                default:
                    return QueryPropertySourceKind.Entity;
            }
        }
        #endregion
    }
}
