/*
 * Performs the same hierarchy check as the single-stereotype predicate, but accepts a
 * comma-separated list of stereotype names. The names are resolved against the current project.
 * The query matches when any element in the hierarchy has a stereotype under any of the resolved
 * ones. No caching is done here, and the lookup runs on every call.
 */
using Ixtevo.Objectif.Components.EntityComponent;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using System;
using System.Diagnostics;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
	/// <summary>
	/// A predicate that returns true if any element in the hierarchy of the element has one of the comma-separated stereotypes named by param.
	/// </summary>
	[PredicateConfiguration(useCache: true)]
	public class AnyElementInHierarchyHasStereotypeIn : PredicateBase<IElement>
	{
		/// <inheritdoc/>
		public override bool Invoke(RiaSession session, IElement element, string propertyName, string param)
		{
			Trace.TraceInformation($"Invoke AnyElementInHierarchyHasStereotype on element <{element.GetQualifiedTechnicalName()}> with param <{param}>");

			if (element == null) throw new ArgumentNullException(nameof(element));

			if (string.IsNullOrEmpty(param)) return true;

			var session2 = session.GetNHibernateSession();
			// Each name is trimmed, so "A, B" resolves the names "A" and "B".
			var stereoTypes = session.GetProjectOrDefault().GetStereoTypesByName(session, param.Split(',').Select(s=>s.Trim()).ToArray());
			
			// If none of the names resolve, there is nothing to test, and the element passes.
			if(!stereoTypes.Any())
			{
                return true;
			}

			// Two stereotypes with ids "3," and "4,2," give "HierarchicalSuperStereotypeId like
			// '3%' OR HierarchicalSuperStereotypeId like '4,2%'"; the whole clause is wrapped in
			// parentheses below so it stays bound to the AND.
			var matchStereoTypeString = string.Join(" OR ",
				stereoTypes.Select(st=>string.Format("HierarchicalSuperStereotypeId like '{0}%'", st.HierarchicalSuperStereotypeId))
				);

			var query = "SELECT Count(1) FROM IElement INNER JOIN IStereoType ON IElement.StereoTypeID = IStereoType.IStereoTypeID ";
			query += string.Format("WHERE HierarchicalOwnerId like '{0}%' ", element.HierarchicalOwnerId);
			query += string.Format("AND ({0});", matchStereoTypeString);

			var result = session2.CreateSQLQuery(query).List<object>();

			// The single COUNT row must be above zero.
			return result.Count() == 1 && (int)result.First() > 0;
		}
	}
}
