using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
	[PredicateConfiguration(inverse: true)]
	public class IsParentOf : PredicateBase<IElement>
	{
		public override bool Invoke(RiaSession session, IElement element, string propertyName, string param)
		{
			// Query the database
			if (element == null)
			{
				throw new ArgumentNullException(nameof(element));
			}

			// An empty param means no child id to test, so the element passes.
			if (string.IsNullOrEmpty(param))
			{
				return true;
			}

			var nHibernateSession = session.GetNHibernateSession();
			string query = "SELECT Count(1) FROM IElement ";
			query +=  "WHERE HierarchicalOwnerId like :hierarchicalOwnerId AND IElementID = :elementId";
			var scalar = nHibernateSession.CreateSQLQuery(query)
				.SetString("hierarchicalOwnerId", $"%,{element.Id},%")
				.SetString("elementId", param)
				.List<object>();
			// The SQL statement must return only one number (the number of matching elements)
			// If this number is greater than zero, the Predicate is true for the element
			return scalar.Count() == 1 && (int)scalar.First() > 0;
		}
	}
}
