using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
	[PredicateConfiguration(inverse: true)]
	public class AnyElementInHierarchyIsOfType : PredicateBase<IElement>
	{
		public override bool Invoke(RiaSession session, IElement element, string propertyName, string param)
		{
			// Query the database
			// Find any elements in the hierarchy of element that is of the given type
			if (element == null)
			{
				throw new ArgumentNullException(nameof(element));
			}

			if (string.IsNullOrEmpty(param))
			{
				return true;
			}

			// The lookup result is not checked, so an unknown name leaves type null.
			EntityService.TryGetKnownEntityOrEntityWrapperTypeByFullName(param, out var type);
			// Every element is an IElement, so no query is needed.
			if (type == typeof(IElement))
			{
				return true;
			}

			var nHibernateSession = session.GetNHibernateSession();
			var project = session.GetProjectOrDefault();
			var stereotype = project.GetStereoTypeByType(session, type);
			// A type with no stereotype in this project lets every element pass.
			if (stereotype == null)
			{
				return true;
			}

			string query = "SELECT Count(1) FROM IElement INNER JOIN IStereoType ON IElement.StereoTypeID = IStereoType.IStereoTypeID ";
			// The element and all descendants are counted, restricted to the stereotype and its
			// sub-stereotypes.
			query += $"WHERE HierarchicalOwnerId like '{element.HierarchicalOwnerId}%' ";
			query += $"AND HierarchicalSuperStereotypeId like '{stereotype.HierarchicalSuperStereotypeId}%';";
			var scalar = nHibernateSession.CreateSQLQuery(query).List<object>();
			// The SQL statement must return only one number (the number of matching elements)
			// If this number is greater than zero, the Predicate is true for the element
			return scalar.Count() == 1 && (int)scalar.First() > 0;
		}

	}
}
