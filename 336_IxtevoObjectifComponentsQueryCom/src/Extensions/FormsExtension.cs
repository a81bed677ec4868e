/*
 * Turns the properties resolved for a query instance, or for a query instance revision, into small
 * type-description records keyed by their query property. Each overload builds a master query
 * service (the revision one also gets a revision point id) and walks its property infos. From each
 * it copies the large-text format, the property kind, the UTC flag and whether the info is
 * user-defined. A null instance or session gives an empty dictionary instead of an exception.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.MetaDataInfos;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.SqlQueryService;
using Ixtevo.RiaFramework.RiaServices;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.Extensions
{
    public static class FormsExtension
    {
        /// <summary>
        /// Get PropertyType information for selected properties
        /// </summary>
        public static Dictionary<QueryProperty, QueryPropertyTypeInfo> GetQueryPropertyInfos(this QueryInstance queryInstance, RiaSession session)
        {
            Dictionary<QueryProperty, QueryPropertyTypeInfo> queryPropertyTypeInfos = new Dictionary<QueryProperty, QueryPropertyTypeInfo>();

            // Callers get an empty dictionary they can iterate without null checks, and no query
            // service is created in this case.
            if (queryInstance == null || session == null)
            {
                return queryPropertyTypeInfos;
            }

            MasterQueryService masterQueryService = new MasterQueryService(session, queryInstance);

            foreach (QueryPropertyInfo queryPropertyInfo in masterQueryService.GetPropertyInfos())
            {
                QueryPropertyTypeInfo queryPropertyTypeInfo = new QueryPropertyTypeInfo
                {
                    LargeTextFormat = queryPropertyInfo.LargeTextFormat,
                    PropertyTypeKind = queryPropertyInfo.PropertyTypeKind,
                    IsUserDefinedProperty = queryPropertyInfo is UserDefinedPropertyInfo,
                    IsUtc = queryPropertyInfo.IsUtc
                };

                // Dictionary.Add throws if two property infos carry the same QueryProperty, so the
                // service must yield each property at most once.
                queryPropertyTypeInfos.Add(queryPropertyInfo.QueryProperty, queryPropertyTypeInfo);
            }

            return queryPropertyTypeInfos;
        }

        /// <summary>
        /// Get PropertyType information for selected properties
        /// </summary>
        public static Dictionary<QueryPropertyRevision, QueryPropertyTypeInfo> GetQueryPropertyInfos(this QueryInstanceRevision queryInstance, RiaSession session, long contextRevisionPointId)
        {
            Dictionary<QueryPropertyRevision, QueryPropertyTypeInfo> queryPropertyTypeInfos = new Dictionary<QueryPropertyRevision, QueryPropertyTypeInfo>();

            if (queryInstance == null || session == null)
            {
                return queryPropertyTypeInfos;
            }

            // contextRevisionPointId is only handed to the revision service; this method does
            // nothing else with it.
            var masterQueryRevisionService = new MasterQueryRevisionService(session, queryInstance, contextRevisionPointId);

            foreach (RevisionQueryPropertyInfo queryPropertyInfo in masterQueryRevisionService.GetPropertyInfos())
            {
                var queryPropertyTypeInfo = new QueryPropertyTypeInfo
                {
                    LargeTextFormat = queryPropertyInfo.LargeTextFormat,
                    PropertyTypeKind = queryPropertyInfo.PropertyTypeKind,
                    IsUserDefinedProperty = queryPropertyInfo is RevisionUserDefinedPropertyInfo,
                    IsUtc = queryPropertyInfo.IsUtc
                };

                // As in the non-revision overload, a duplicate QueryPropertyRevision key makes Add
                // throw.
                queryPropertyTypeInfos.Add(queryPropertyInfo.QueryProperty, queryPropertyTypeInfo);
            }

            return queryPropertyTypeInfos;
        }
    }

    /// <summary>
    /// A plain record of the per-property facts that both GetQueryPropertyInfos overloads copy out
    /// of property infos; it has no behaviour.
    /// </summary>
    public class QueryPropertyTypeInfo
    {
        public LargeTextFormat LargeTextFormat { get; set; }

        public PropertyTypeKind PropertyTypeKind { get; set; }

        public bool IsUserDefinedProperty { get; set; }

        public bool IsUtc { get; set; }
    }
}
