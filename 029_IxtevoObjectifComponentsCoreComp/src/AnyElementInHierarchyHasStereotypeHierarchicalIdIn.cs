using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
	[PredicateConfiguration(inverse: true)]
	public class AnyElementInHierarchyHasStereotypeHierarchicalIdIn : PredicateBase<IElement>
	{
		public override bool Invoke(RiaSession session, IElement element, string propertyName, string param)
		{
			// Query the database
			if (element == null)
			{
				throw new ArgumentNullException(nameof(element));
			}

			// With no stereotype id given, every element passes.
			if (string.IsNullOrEmpty(param))
			{
				return true;
			}

			var nHibernateSession = session.GetNHibernateSession();

			string query = "SELECT Count(1) FROM IElement INNER JOIN IStereoType ON IElement.StereoTypeID = IStereoType.IStereoTypeID ";
			// Both values are bound as parameters with a trailing % so each acts as a prefix
			// match.
			query += "WHERE HierarchicalOwnerId LIKE :hierarchicalOwnerId ";
			query += "AND HierarchicalSuperStereotypeId LIKE :hierarchicalSuperStereotypeId;";

			// The trailing % on the owner id takes in the element and all its descendants; the one
			// on param takes in the stereotype and all its sub-stereotypes.
			var scalar = nHibernateSession.CreateSQLQuery(query)
				.SetString("hierarchicalOwnerId", element.HierarchicalOwnerId + "%")
				.SetString("hierarchicalSuperStereotypeId", param + "%")
				.UniqueResult<int>();
			// The SQL statement must return only one number (the number of matching elements)
			// If this number is greater than zero, the Predicate is true for the element
			return scalar > 0;
		}
	}
}
