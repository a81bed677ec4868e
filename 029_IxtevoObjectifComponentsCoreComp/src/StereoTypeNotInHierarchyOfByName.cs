/*
 * Passes a stereotype only when none of the stereotypes named in a comma-separated param has a
 * HierarchicalSuperStereotypeId that prefixes the candidate's own id. Names are trimmed and blanks
 * dropped. The SQL counts the matching named roots, and the predicate holds only when exactly one
 * row comes back and that count is zero.
 */
using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
	[PredicateConfiguration(inverse: true)]
	public class StereoTypeNotInHierarchyOfByName : PredicateBase<IStereoType>
	{
		public override bool Invoke(RiaSession session, IStereoType stereotype, string propertyName, string param)
		{
			if (stereotype == null)
			{
				throw new ArgumentNullException(nameof(stereotype));
			}

			if (string.IsNullOrEmpty(param))
			{
				return true;
			}

			var nHibernateSession = session.GetNHibernateSession();

			// split into parent candidates
			var stereotypeNamesInHierarchies = new System.Collections.Generic.List<string>();
			foreach (var stereotypeName in param.Split(','))
			{
				var nameTrimmed = stereotypeName.Trim();
				if (!string.IsNullOrWhiteSpace(nameTrimmed))
				{
					stereotypeNamesInHierarchies.Add(nameTrimmed);
				}
			}

			// A param of only commas and spaces, such as " , ,", leaves no names and passes every
			// stereotype.
			if (stereotypeNamesInHierarchies.Count == 0)
			{
				return true;
			}

			var query = "SELECT COUNT(1) FROM IStereoType rootToExclude";
			query += " WHERE rootToExclude.Name IN (:names) AND";
			// The LIKE pattern is built from each stored root id: a candidate "1,4,9," matches a
			// root "1,4," through '1,4,%', which gives a count of 1 and false.
			query += "       :hierarchicalSuperStereotypeId LIKE rootToExclude.HierarchicalSuperStereotypeId + '%'";

			var scalar = nHibernateSession.CreateSQLQuery(query)
				.SetParameterList("names", stereotypeNamesInHierarchies)
				.SetString("hierarchicalSuperStereotypeId", stereotype.HierarchicalSuperStereotypeId)
				.List<object>();
			// The SQL statement must return only one number (the number of matching elements)
			// If this number is zero, the Predicate is true for the element
			return scalar.Count() == 1 && (int)scalar.First() == 0;
		}
	}
}
