/*
 * Base for services that locate a context entity by path and return query data as JSON. Each
 * subclass is keyed by its QueryType.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.QueryDataServices
{
    public abstract class QueryDataServiceBase : IQueryDataService
    {
        /// <summary>
        /// Wraps the path in an ElementLocatorViewData and passes it to LocateElementsServices to
        /// find an entity of TTargetType.
        /// </summary>
        protected object QueryContextEntity<TTargetType>(RiaSession session, string queryPath) where TTargetType : class
        {
            var contextPath = new ElementLocatorViewData
            {
                ElementPath = queryPath
            };
            return LocateElementsServices.QueryEntity<TTargetType>(session, contextPath);
        }

        public abstract string QueryType { get; }
        public abstract object LocateQueryContextEntity(RiaSession session, string queryPath);
        public abstract string QueryDataAsJson(RiaSession session, object contextEntity, Dictionary<string, object> variables);
    }
}
