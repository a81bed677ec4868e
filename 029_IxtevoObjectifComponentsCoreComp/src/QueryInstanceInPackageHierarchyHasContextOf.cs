/*
 * Reports whether any query instance in the hierarchy under an element has a query type whose
 * ContextElementFullName equals param. Matches are counted with raw SQL across IElement,
 * QueryInstance and QueryType.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;


namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
    [PredicateConfiguration(true)]
    public class QueryInstanceInPackageHierarchyHasContextOf : PredicateBase<IElement>
    {
        private static readonly string SQLQuery =
          "SELECT Count(1) FROM IElement INNER JOIN QueryInstance ON IElement.IElementID = QueryInstance.QueryInstanceID INNER JOIN QueryType ON QueryInstance.QueryTypeID = QueryType.QueryTypeID " +
          "WHERE HierarchicalOwnerId like :hierarchicalOwnerId "
          + "AND  ContextElementFullName = :name;";

        public override bool Invoke(RiaSession session, IElement element, string propertyName, string param)
        {
            // An empty param fails before any database access.
            if (string.IsNullOrEmpty(param))
            {
                return false;
            }
            var name = param;

            var nhSession = session.GetNHibernateSession();
            // Only the owner id gets a trailing % for prefix matching; the name is bound as an
            // exact value.
            var results = nhSession.CreateSQLQuery(SQLQuery)
                .SetString("hierarchicalOwnerId", element.HierarchicalOwnerId + "%")
                .SetString("name", name)
                .List<object>();
            // Needs one result row whose count is above zero.
            return results.Count == 1 && (int)results[0] > 0;
        }
    }
}
