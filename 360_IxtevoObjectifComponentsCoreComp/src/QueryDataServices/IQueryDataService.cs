/*
 * Declares a service identified by its QueryType string. It locates a context entity from a query
 * path, then returns string data for that entity given a variables map.
 */
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreServices.QueryDataServices
{
    public interface IQueryDataService
    {
        string QueryType { get; }

        object LocateQueryContextEntity(RiaSession session, string queryPath);

        string QueryDataAsJson(RiaSession session, object contextEntity, Dictionary<string, object> variables);
    }
}
