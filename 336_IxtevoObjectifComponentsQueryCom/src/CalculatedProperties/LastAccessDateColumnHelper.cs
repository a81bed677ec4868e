/*
 * Finds, for each element id, the last date the session's database user accessed that project or
 * organization. The user is read from the RIA session info. The element ids are turned into UUIDs
 * by a raw SQL lookup on IElement, and each UUID is used to fetch the user's project or
 * organization settings. Every requested id gets an entry in the values table, which is null where
 * no user, UUID or settings were found. The ids table maps each id to itself, and no extra
 * observed entities are reported.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using NHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.CalculatedProperties
{
    internal static class LastAccessDateColumnHelper
    {
        internal static Type PropertyType
        {
            get { return typeof(DateTime); }
        }

        internal static PropertyTypeKind PropertyTypeKind
        {
            get { return PropertyTypeKind.DateTime; }
        }

        /// <summary>
        /// contextEntityType picks which settings are read: only Project and Organization are
        /// handled, and any other type leaves null for every id. Duplicate ids in elementIds make
        /// ToDictionary throw before any query runs.
        /// </summary>
        internal static void GetPropertyValuesByKey(Type contextEntityType, ISession nhSession, IEnumerable<Hashtable> mainQueryResult, string idResultAlias, string hierarchicalOwnerIdResultAlias, List<string> elementIds, out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds)
        {
            additionalObservedEntityIds = new Hashtable();
            propertyValuesByKey = new Hashtable();
            propertyIdsByKey = new Hashtable(elementIds.ToDictionary(id => id, id => id));
                        
            var riaSession = nhSession.GetRiaSession();
            // If the session info is not an ObjectifSessionInfo, the id is null and no user is
            // loaded, so the early exit below fills every value with null.
            var databaseUserId = (riaSession.SessionInfo as ObjectifSessionInfo)?.DatabaseUserEntityId;
            var databaseUser = databaseUserId != null 
                ? EntityService.QueryEntity<DatabaseUser>(riaSession, databaseUserId) 
                : null;
            if (databaseUser == null)
            {
                foreach (var id in elementIds)
                {
                    propertyValuesByKey.Add(id, null);
                }

                return;
            }

            // Ids the lookup does not return, such as non-numeric ones, have no UUID and keep a
            // null value in the loop below.
            var elementUuidByElementId = QueryElementUuids(nhSession, elementIds);

            foreach (var elementId in elementIds)
            {
                DateTime? lastAccessDate = null;
                Guid elementUuid;
                if (databaseUser != null && elementUuidByElementId.TryGetValue(elementId, out elementUuid))
                {
                    if (contextEntityType == typeof(Project))
                    {
                        var settings = databaseUser.GetProjectSettings(riaSession, elementUuid);
                        if (settings != null)
                        {
                            lastAccessDate = settings.LastAccessDate;
                        }
                    }
                    else if (contextEntityType == typeof(Organization))
                    {
                        var settings = databaseUser.GetOrganizationSettings(riaSession, elementUuid);
                        if (settings != null)
                        {
                            lastAccessDate = settings.LastAccessDate;
                        }
                    }
                }

                propertyValuesByKey.Add(elementId, lastAccessDate);
            }
        }

        /// <summary>
        /// Each SQL statement ORs up to three IN lists of up to 1000 ids. So 2500 ids take one
        /// query with lists of 1000, 1000 and 500, and 3500 ids take two queries. The ids are
        /// copied to a list first, so the caller's list is left as it is. Keys are the database ids
        /// rendered by long.ToString, so an input id "007" is queried as 7 but stored under "7" and
        /// is not found later.
        /// </summary>
        private static Dictionary<String, Guid> QueryElementUuids(ISession nhSession, IEnumerable<string> elementIds)
        {
            var elementUuidByElementId = new Dictionary<String, Guid>();
            var remainingElementIds = elementIds.ToList();

            while (remainingElementIds.Count > 0)
            {
                var idCriteria = new List<string>();

                for (var i = 0; i < 3; i++)
                {
                    if (remainingElementIds.Count > 0)
                    {
                        var idCountInQuery = Math.Min(1000, remainingElementIds.Count);
                        idCriteria.Add(String.Format("[IElement].[IElementId] in ({0})", String.Join(", ", remainingElementIds.GetRange(0, idCountInQuery).Select(ToIdLiteral))));
                        remainingElementIds.RemoveRange(0, idCountInQuery);
                    }
                }
                var elementUuidQuery = String.Format("Select [IElement].[IElementId], [IElement].[Uuid] from [IElement] Where {0}", String.Join(" OR ", idCriteria));
                var elementUuidEnumerable = nhSession.CreateSQLQuery(elementUuidQuery).SetResultTransformer(new NHibernate.Transform.AliasToEntityMapResultTransformer()).List().Cast<Hashtable>();

                foreach (var row in elementUuidEnumerable)
                {
                    var elementId = (long)row["IElementId"];
                    var elementUuid = (Guid)row["Uuid"];
                    elementUuidByElementId.Add(elementId.ToString(), elementUuid);
                }
            }

            return elementUuidByElementId;
        }

        /// <summary>
        /// Turns a numeric id into its canonical digits and anything else into NULL: "12" stays 12,
        /// and "abc" becomes NULL, which an IN list never matches.
        /// </summary>
        private static string ToIdLiteral(string id)
        {
            long value;
            return long.TryParse(id, out value) ? value.ToString() : "NULL";
        }
    }
}
