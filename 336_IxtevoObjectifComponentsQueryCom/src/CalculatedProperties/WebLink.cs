/*
 * Builds, for each element id, a link string that opens the element within its context in the web
 * client. Each element's context comes from the main query's hierarchical owner column when the
 * main result has rows, and otherwise from a batched SQL lookup on IElement. RiaContextService
 * turns an owner id into a context id and kind, and TryCreateHyperlink then builds the link from
 * the current server endpoint. Elements that have no context or a non-numeric id, or that get no
 * link, keep an empty string.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent;
using ServerExtensions = Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using NHibernate;
using Ixtevo.RiaFramework.RiaServices.ContextServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.CalculatedProperties
{
    public class WebLink : CalculatedQueryProperty<IElement>
    {
        #region Class variables

        public override Type PropertyType
        {
            get
            {
                return typeof(string);
            }
        }

        public override PropertyTypeKind PropertyTypeKind
        {
            get
            {
                return PropertyTypeKind.ProductlineWeblink;
            }
        }

        #endregion // Class variables
        #region Initializer

        #endregion // Initializer
        #region Public methods

        /// <summary>
        /// The values and ids tables are keyed by exactly the given ids, and duplicates make
        /// ToDictionary throw; additionalObservedEntityIds is always empty.
        /// </summary>
        public override void GetPropertyValuesByKey(ISession nhSession, IEnumerable<Hashtable> mainQueryResult, string idResultAlias, string hierarchicalOwnerIdResultAlias, List<string> elementIds, out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds)
        {
            additionalObservedEntityIds = new Hashtable();

            propertyValuesByKey = new Hashtable(elementIds.ToDictionary(id => id, id => string.Empty));
            propertyIdsByKey = new Hashtable(elementIds.ToDictionary(id => id, id => id));

            Dictionary<string, EntityId> contextById;
            // The fallback query runs only when the main result is null or has no rows. A
            // non-empty result that yields no context leaves every link empty.
            if (!TryGetContextIdsFromQueryResult(mainQueryResult, idResultAlias, hierarchicalOwnerIdResultAlias, out contextById))
            {
                contextById = QueryContextIds(nhSession, elementIds);
            }

            foreach (var elementId in elementIds)
            {
                EntityId contextEntityId;
                long id;
                string webLink;
                if (contextById.TryGetValue(elementId, out contextEntityId)
                    && long.TryParse(elementId, out id)
                    && TryCreateHyperlink(contextEntityId, id, out webLink))
                {
                    propertyValuesByKey[elementId] = webLink;
                }
            }
        }

        /// <summary>
        /// With a revision point given, no link is built and all three tables come back empty.
        /// </summary>
        public override void GetPropertyValuesByKey(ISession nhSession, Int64 revisionPointId, IEnumerable<Hashtable> mainQueryResult, string idResultAlias, string hierarchicalOwnerIdResultAlias, List<string> ids, out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds)
        {
            additionalObservedEntityIds = new Hashtable();
            propertyIdsByKey = new Hashtable();
            propertyValuesByKey = new Hashtable();
        }

        #endregion // Public methods

        #region Private and protected methods

        /// <summary>
        /// Reads each row's id and hierarchical owner under the given aliases; a missing Hashtable
        /// key reads as null, so such rows are skipped. Only the first usable row per id is kept.
        /// Blank owners, and owners for which TryGetContextId fails, add nothing. The entity type
        /// name is the Entities namespace plus the context kind's name, with the parsed context id
        /// and version argument 1. Returns true for any non-empty result, even when nothing was
        /// added.
        /// </summary>
        private bool TryGetContextIdsFromQueryResult(IEnumerable<Hashtable> mainQueryResult, string idResultAlias, string hierarchicalOwnerIdResultAlias, out Dictionary<string, EntityId> result)
        {
            result = new Dictionary<string, EntityId>();
            if (mainQueryResult == null || !mainQueryResult.Any())
            {
                return false;
            }
            foreach (var row in mainQueryResult)
            {
                var idObj = row[idResultAlias];
                var hierarchicalOwnerIdObj = row[hierarchicalOwnerIdResultAlias];
                if (idObj != null && hierarchicalOwnerIdObj != null)
                {
                    var id = idObj.ToString();
                    var hierarchicalOwnerId = hierarchicalOwnerIdObj.ToString();
                    if (!result.ContainsKey(id))
                    {
                        if (!string.IsNullOrWhiteSpace(hierarchicalOwnerId))
                        {
                            long contextId;
                            ContextKind contextKind;
                            if (RiaContextService.TryGetContextId(hierarchicalOwnerIdObj.ToString(), out contextId, out contextKind))
                            {
                                result.Add(id, new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities." + contextKind.ToString(), contextId.ToString(), 1));
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Uses the same batching of up to three ORed IN lists of up to 1000 ids per statement, on
        /// a copy of the ids, so the caller's list is kept. Keys come from the database's
        /// IElementID, and Add throws if one id is returned twice.
        /// </summary>
        private Dictionary<string, EntityId> QueryContextIds(ISession nhSession, IEnumerable<string> elementIds)
        {
            var contextById = new Dictionary<string, EntityId>();
            var remainingElementIds = elementIds.ToList();

            while (remainingElementIds.Count > 0)
            {
                var idCriteria = new List<string>();

                for (var i = 0; i < 3; i++)
                {
                    if (remainingElementIds.Count > 0)
                    {
                        var idCountInQuery = Math.Min(1000, remainingElementIds.Count);
                        idCriteria.Add(string.Format("IElement.IElementID in ({0})", string.Join(", ", remainingElementIds.GetRange(0, idCountInQuery).Select(ToIdLiteral))));
                        remainingElementIds.RemoveRange(0, idCountInQuery);
                    }
                }
                var query = string.Format("Select IElementID, HierarchicalOwnerId from IElement Where {0}", string.Join(" OR ", idCriteria));
                var enumerable = nhSession.CreateSQLQuery(query)
                    .SetResultTransformer(new NHibernate.Transform.AliasToEntityMapResultTransformer())
                    .List().Cast<Hashtable>();

                foreach (var row in enumerable)
                {
                    var id = row["IElementID"].ToString();
                    // A null owner column becomes an empty string and is skipped by the blank
                    // check that follows.
                    var hierarchicalOwnerId = Convert.ToString(row["HierarchicalOwnerId"]);
                    if (!string.IsNullOrWhiteSpace(hierarchicalOwnerId))
                    {
                        long contextId;
                        ContextKind contextKind;
                        if (RiaContextService.TryGetContextId(hierarchicalOwnerId, out contextId, out contextKind))
                        {
                            contextById.Add(id, new EntityId("Ixtevo.Objectif.Components.EntityComponent.Entities." + contextKind.ToString(), contextId.ToString(), 1));
                        }
                    }
                }
            }

            return contextById;
        }

        /// <summary>
        /// A numeric id becomes its canonical digits and anything else becomes NULL, which matches
        /// no row in an IN list.
        /// </summary>
        private static string ToIdLiteral(string id)
        {
            long value;
            return long.TryParse(id, out value) ? value.ToString() : "NULL";
        }

        /// <summary>
        /// Fails for a null context or element id 0 without reading the endpoint. Otherwise the
        /// link is built in this order: the trimmed web service URL, with a trailing slash added if
        /// missing; the bootloader path; the endpoint base address; the context's type, super type,
        /// id and version; then the element's type name, used as both type and super type, its id
        /// and version 1.
        /// </summary>
        public static bool TryCreateHyperlink(EntityId contextEntityId, long elementId, out string webServiceUrl)
        {
            var entityId = contextEntityId;
            var _elementId = elementId;

            if (entityId == null || _elementId == 0)
            {
                webServiceUrl = default(string);
                return false;
            }

            string elementType = typeof(IElement).FullName;

            try
            {
                webServiceUrl = ServerExtensions.CurrentEndpoint.WebServiceUrl.Trim();
                // A blank URL returns false with webServiceUrl left as the empty string, not null.
                if (!string.IsNullOrEmpty(webServiceUrl))
                {
                    if (!webServiceUrl.EndsWith("/"))
                    {
                        webServiceUrl = webServiceUrl + "/";
                    }

                    webServiceUrl = webServiceUrl + "Bootloader/Load?serviceEndpointAddress=" + ServerExtensions.CurrentEndpoint.BaseAddress;
                    webServiceUrl = webServiceUrl + "&contextType=" + entityId.EntityTypeId + "&contextSuperType=" + entityId.EntitySuperTypeId + "&contextId=" + entityId.Id + "&contextVersion=" + entityId.Version.ToString();
                    webServiceUrl = webServiceUrl + "&referencedElementType=" + elementType + "&referencedElementSuperType=" + elementType + "&referencedElementId=" + _elementId.ToString() + "&referencedElementVersion=" + (1).ToString();

                    return true;
                }

                return false;
            }
            catch (Exception)
            {
                webServiceUrl = null;
                return false;
            }
        }
        #endregion // Private and protected methods
    }
}
