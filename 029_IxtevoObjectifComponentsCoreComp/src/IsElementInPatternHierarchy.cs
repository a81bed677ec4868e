using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
	/// <summary>
	/// A predicate that returns true if the element with the id given in param is in the hierarchy of the pattern.
	/// </summary>
	[PredicateConfiguration(useCache: true)]
	public class IsElementInPatternHierarchy : PredicateBase<Pattern>
	{
		public override bool Invoke(RiaSession session, Pattern element, string propertyName, string param)
		{
			// Unlike most predicates here, an empty param fails the check.
			if (string.IsNullOrWhiteSpace(param))
			{
				return false;
			}

			var session2 = session.GetNHibernateSession();

			var query = "SELECT Count(1) FROM IElement ";
			// The element id is bound as a parameter while the pattern's owner id is
			// prefix-matched, so the element must lie at or below the pattern.
			query += $"WHERE HierarchicalOwnerId like '{element.HierarchicalOwnerId}%' AND IElementID = :elementId";
			
			var result = session2.CreateSQLQuery(query).SetParameter("elementId", param).List<object>();

			return result.Count() == 1 && (int)result.First() > 0;
		}
	}
}
