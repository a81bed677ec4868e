/*
 * Holds two visibility predicates. One reads a project's IsPublic flag. The other runs a raw SQL
 * count to find any public activity whose hierarchical owner id starts with the given element's.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
    [PredicateConfiguration(true)]
    public class ProjectIsPublic : PredicateBase<Project>
    {
        public override bool Invoke(RiaSession session, Project project, string propertyName, string param)
        {
            // A null project yields false instead of throwing.
            return project != null && project.IsPublic;
        }
    }

    /// <summary>
    /// Checks if there is any public activity in the hierarchy below the element
    /// </summary>
    [PredicateConfiguration(true)]
    public class AnyElementInHierarchyIsPublic : PredicateBase<IElement>
    {
        public override bool Invoke(RiaSession session, IElement element, string propertyName, string param)
        {
            if (element == null)
            {
                throw new System.ArgumentNullException("element");
            }
            // The owner id is bound as a parameter with a trailing % for prefix matching.
            var nhSession = session.GetNHibernateSession();
            string query = "SELECT Count(1) FROM IElement INNER JOIN Activity ON IElement.IElementID = Activity.ID ";
            query += "WHERE HierarchicalOwnerId like :hierarchicalOwnerId ";
            // The format fills in a literal 1, giving "IsPublic like '1%'" as the flag test.
            query += string.Format("AND IsPublic like '{0}%';", 1);//Flat '1' to activity  true 
            var results = nhSession.CreateSQLQuery(query)
                .SetString("hierarchicalOwnerId", element.HierarchicalOwnerId + "%")
                .List<object>();
            // True only for a single result row that carries a positive count.
            return results.Count == 1 && (int)results[0] > 0;
        }
    }
}
