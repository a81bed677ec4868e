using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
	[PredicateConfiguration(inverse: true)]
	public class AnyElementInHierarchySatisfiesElementGroupCriteria : PredicateBase<IElement>
	{
		public override bool Invoke(RiaSession session, IElement element, string propertyName, string param)
		{
			// The trace dereferences element before the null check below, so a null element fails
			// here with a NullReferenceException rather than ArgumentNullException.
			System.Diagnostics.Trace.TraceInformation($"Invoke AnyElementInHierarchySatisfiesElementGroupCriteria on element <{element.GetQualifiedTechnicalName()}> with param <{param}>");

			// Query the database
			// Find any elements in the hierarchy of element that is of a type which matches the element group criteria
			if (element == null)
			{
				throw new ArgumentNullException(nameof(element));
			}

			// An empty or null param means no element group was chosen, so every element passes.
			if (string.IsNullOrEmpty(param))
			{
				return true;
			}

			var nHibernateSession = session.GetNHibernateSession();
			var project = session.GetProjectOrDefault();
			var elementGroup = EntityService.QueryEntity<ElementGroup>(session, EntityId.FromXmlString(param));

			// Criteria are matched to stereotypes by trimmed name in the current project; names
			// with no stereotype there drop out.
			var stereotypes = project.GetStereoTypesByName(session, elementGroup.ElementGroupCriteria.Select(s => s.StereoType.Name.Trim()).ToArray());

			if (!stereotypes.Any())
			{
				// If there are no valid criteria, the predicate returns true
				return true;
			}

			// Each stereotype matches itself and all its sub-stereotypes, because their
			// hierarchical ids share its id as a prefix.
			var stereotypeHierarchies = string.Join(" OR ", stereotypes.Select(st => $"HierarchicalSuperStereotypeId like '{st.HierarchicalSuperStereotypeId}%'"));
			string query = "SELECT Count(1) FROM IElement INNER JOIN IStereoType ON IElement.StereoTypeID = IStereoType.IStereoTypeID ";		
			// Owner ids are prefixes of descendants' ids, so this counts the element and
			// everything below it.
			query += $"WHERE HierarchicalOwnerId like '{element.HierarchicalOwnerId}%' ";
			query += $"AND ({stereotypeHierarchies});";
			var scalar = nHibernateSession.CreateSQLQuery(query).List<object>();
			// The SQL statement must return only one number (the number of matching elements)
			// If this number is greater than zero, the Predicate is true for the element
			return scalar.Count() == 1 && (int)scalar.First() > 0;
		}
	}
}
