/*
 * Decides whether the given element, or anything whose hierarchical owner id starts with the
 * element's own, carries the stereotype named in param or one derived from it. Invoke turns the
 * name into a hierarchical stereotype id, then counts matching rows with a raw SQL query through
 * the NHibernate session. Name-to-id lookups are cached in a dictionary kept in the session's
 * extended data, keyed by project id and name, so repeated calls in one session skip the lookup.
 * An empty param, or a lookup that gives a null or empty id, counts as a match.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
	/// <summary>
	/// A predicate that returns true if any element in the hierarchy of the element has the stereotype named by param.
	/// </summary>
	[PredicateConfiguration(useCache: true)]
	public class AnyElementInHierarchyHasStereotype : PredicateBase<IElement>
	{
		/// <summary>
		/// Key under which the per-session lookup dictionary is stored; the other predicates here
		/// use their own keys, so their caches stay apart.
		/// </summary>
		private static readonly string AnyElementInHierarchyHasStereotypePredicateCacheKey = "AnyElementInHierarchyHasStereotypePredicateCache";
		/// <summary>
		/// Both filters are prefix matches: {0} takes the element's hierarchical owner id and {1}
		/// the stereotype's hierarchical id, so descendants and sub-stereotypes match as well.
		/// </summary>
		private static readonly string StereoTypeQuery =
			"SELECT Count(1) FROM IElement INNER JOIN IStereoType ON IElement.StereoTypeID = IStereoType.IStereoTypeID " +
			"WHERE HierarchicalOwnerId like '{0}%' AND HierarchicalSuperStereotypeId like '{1}%';";

		/// <inheritdoc/>
		public override bool Invoke(RiaSession session, IElement element, string propertyName, string param)
		{
			Trace.TraceInformation($"Invoke AnyElementInHierarchyHasStereotype on element <{element.GetQualifiedTechnicalName()}> with param <{param}>");

			if (element == null) throw new ArgumentNullException(nameof(element));

			// No stereotype given means nothing to test, so the element passes.
			if (string.IsNullOrEmpty(param)) return true;

			var session2 = session.GetNHibernateSession();
			var project = session.GetProjectOrDefault();

			// A cached null is still a hit, so a name that resolved to nothing is looked up only
			// once per session and project.
			if (!TryGetStereoTypeHierarchicalSuperStereoTypeIdFromCache(session, project, param, out var stereoType))
			{
				stereoType = project.GetStereoTypeHierarchicalIdByName(session, param);
				// Add is safe from duplicate keys here only because TryGetValue just missed for
				// this key.
				AddStereoTypeHierarchicalSuperStereoTypeIdToCache(session, project, param, stereoType);
			}

			if (string.IsNullOrEmpty(stereoType))
			{
				return true;
			}

			// If the element's owner id is "1,5," then rows whose owner id is "1,5,9," match, and
			// so does a stereotype id "3,7,2," for a looked-up id "3,7,".
			var result = session2.CreateSQLQuery(string.Format(StereoTypeQuery, element.HierarchicalOwnerId, stereoType)).List<object>();

			// COUNT returns one row, read as an int; any count above zero means a match.
			return result.Count == 1 && (int)result[0] > 0;
		}

		private bool TryGetStereoTypeHierarchicalSuperStereoTypeIdFromCache(RiaSession session, Project project, string stereoTypeName, out string stereoTypeHierarchicalId)
		{
			return GetStereoTypeHierarchicalSuperStereoTypeIdCache(session).TryGetValue(GetKey(project, stereoTypeName), out stereoTypeHierarchicalId);
		}

		private void AddStereoTypeHierarchicalSuperStereoTypeIdToCache(RiaSession session, Project project, string stereoTypeName, string stereoTypeHierarchicalId)
		{
			GetStereoTypeHierarchicalSuperStereoTypeIdCache(session).Add(GetKey(project, stereoTypeName), stereoTypeHierarchicalId);
		}

		private string GetKey(Project project, string stereoTypeName)
		{
			// Without a project the key falls back to id 0, so a name "Diagram" becomes
			// "0_Diagram".
			var projectId = project == null ? 0 : project.Id;
			return $"{projectId}_{stereoTypeName}";
		}

		private IDictionary<string, string> GetStereoTypeHierarchicalSuperStereoTypeIdCache(RiaSession session)
		{
			// The dictionary is created on first use and stored back in the session, so later
			// calls get the same instance.
			if (!session.TryGetExtendedSessionData<IDictionary<string, string>>(AnyElementInHierarchyHasStereotypePredicateCacheKey, out var cache))
			{
				cache = new Dictionary<string, string>();
				session.SetExtendedSessionData(AnyElementInHierarchyHasStereotypePredicateCacheKey, cache);
			}

			return cache;
		}
	}
}
