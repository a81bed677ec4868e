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
                    return QueryPropertyKind.Base;
                case QueryPropertySourceKind.Entity:
                    return QueryPropertyKind.Base;
                case QueryPropertySourceKind.DomainEntityWrapper:
                    return QueryPropertyKind.DomainEntityWrapper;
                case QueryPropertySourceKind.Calculated:
                    return QueryPropertyKind.Calculated;
                case QueryPropertySourceKind.UserDefined:
                    return QueryPropertyKind.UserDefined;
                default:
                    return QueryPropertyKind.Base;
            }
        }

        /// <summary>
        /// Determines the property source kind of the query property by the property kind.
        /// </summary>
        public static QueryPropertySourceKind GetPropertySourceKindFromPropertyKind(QueryPropertyKind queryPropertyKind)
        {
            // This mapping is not the inverse of the one above. UserSelection and unlisted kinds
            // become Entity, which maps back to Base, so a round trip loses UserSelection.
            switch (queryPropertyKind)
            {
                case QueryPropertyKind.Base:
                    return QueryPropertySourceKind.Entity;
                case QueryPropertyKind.UserDefined:
                    return QueryPropertySourceKind.UserDefined;
                case QueryPropertyKind.DomainEntityWrapper:
                    return QueryPropertySourceKind.DomainEntityWrapper;
                case QueryPropertyKind.Calculated:
                    return QueryPropertySourceKind.Calculated;
                case QueryPropertyKind.UserSelection:
                    return QueryPropertySourceKind.Entity;
                default:
                    return QueryPropertySourceKind.Entity;
            }
        }
        #endregion
    }
}
