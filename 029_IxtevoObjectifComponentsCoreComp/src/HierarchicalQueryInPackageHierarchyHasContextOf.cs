/*
 * Reports whether at least one HierarchicalQuery lies in the hierarchy below an element and
 * targets the entity type named by param. It uses a raw SQL count over IElement joined to
 * HierarchicalQuery.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
    [PredicateConfiguration(true)]
    public class HierarchicalQueryInPackageHierarchyHasContextOf : PredicateBase<IElement>
    {
        private static readonly string SQLQuery = "SELECT Count(1) FROM IElement INNER JOIN HierarchicalQuery ON IElement.IElementID = HierarchicalQuery.HierarchicalQueryID "
                                              + "WHERE HierarchicalOwnerId like :hierarchicalOwnerId "
                                              + "AND  EntityOrWrapperTypeFullName = :name;";
        
        public override bool Invoke(RiaSession session, IElement element, string propertyName, string param)
        {
            if (string.IsNullOrEmpty(param))
            {
                return false;
            }

            var name = param;
            var nhSession = session.GetNHibernateSession();

            // The hierarchical owner id is prefix-matched through the trailing %, while the type
            // name must match exactly as the database compares it.
            var results = nhSession.CreateSQLQuery(SQLQuery)
                .SetString("hierarchicalOwnerId", element.HierarchicalOwnerId + "%")
                .SetString("name", name)
                .List<object>();
            // Requires a single row holding a positive count; no rows or a zero count gives false.
            return results.Count == 1 && (int)results[0] > 0;
        }
    }
}
